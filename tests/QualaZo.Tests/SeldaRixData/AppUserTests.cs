/*
 * Tests AppUser as owner of the contact book. It covers number lookups, routing message threads to
 * history and to matching contacts, and raising contact and forwarding changes on the user. It
 * also covers group removal, a binary-serialised save copied into a shown user, and the channel
 * call summary. Book builds the shared fixture of three contacts that all point back to one user.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using SeldaRix.Data;
using SeldaRix.Data.History;
using Xunit;

namespace QualaZo.Tests.SeldaRixData
{
    public class AppUserTests
    {
        /// <summary>
        /// The first contact has its own Number and an IM address, and the second has no Number but
        /// one phone entry. The third has as its Number the same digits as the second's phone, so
        /// one number matches two contacts by different routes.
        /// </summary>
        static AppUser Book()
        {
            var user = new AppUser { Number = "100" };
            var anna = new Contact { Comment = "Anna", Number = "101", IM = "anna@example.org", AppUser = user };
            var bob = new Contact { Comment = "Bob", AppUser = user };
            bob.Add(new Phone { Id = 1, Number = "600700800" });
            var ann2 = new Contact { Comment = "Ann", Number = "600700800", AppUser = user };
            user.Contacts.Add(anna);
            user.Contacts.Add(bob);
            user.Contacts.Add(ann2);
            return user;
        }

        [Fact]
        public void GetMatchingContactsForNumberSearchesNumbersAndPhonesInBookOrder()
        {
            var user = Book();
            // Matches come back in book order, second contact then third, whether the number was
            // found in a Phone entry or in Number. An unknown number or null gives an empty
            // result.
            Assert.Equal(new[] { "Bob", "Ann" }, user.GetMatchingContactsForNumber("600700800").Select(c => c.Comment));
            Assert.Equal("Anna", user.FindContactByNumber("101").Comment);
            // FindContactByNumberAndName chooses between the two holders of that number by name.
            Assert.Equal("Ann", user.FindContactByNumberAndName("600700800", "Ann").Comment);
            Assert.Empty(user.GetMatchingContactsForNumber("999"));
            Assert.Empty(user.GetMatchingContactsForNumber(null));
        }

        [Fact]
        public void AMessageThreadGoesToHistoryAndToTheContactsItBelongsTo()
        {
            var user = Book();
            // This XMPP address differs in letter case from the first contact's IM, yet the thread
            // is still attached to that contact.
            var xmpp = new SmsLogItem { XMPP = "ANNA@example.org", IsIncomming = true };
            user.Add(xmpp);
            var sms = new SmsLogItem { Number = "600700800", IsExternalMessage = true };
            user.Add(sms);

            // Both threads go to MessagesHistory in the order added. The SMS thread is attached to
            // both contacts holding its number, and it gets the user as its AppUser.
            Assert.Equal(new[] { xmpp, sms }, user.MessagesHistory);
            Assert.Same(xmpp, user.Contacts[0].SmsLog.Single());
            Assert.Same(sms, user.Contacts[1].SmsLog.Single());
            Assert.Same(sms, user.Contacts[2].SmsLog.Single());
            Assert.Same(user, sms.AppUser);
        }

        [Fact]
        public void ALastUsedChangeOfAContactIsRaisedOnTheUser()
        {
            var user = Book();
            string raised = null;
            user.PropertyChanged += (s, e) => raised = e.PropertyName;
            // Setting LastUsed on a contact raises a LastUsed change on the user itself.
            user.Contacts[0].LastUsed = System.DateTime.Now;
            Assert.Equal("LastUsed", raised);
        }

        [Fact]
        public void ForwardingsTheExchangeReportsAreRaisedOnTheUser()
        {
            var user = Book();
            var raised = new System.Collections.Generic.List<string>();
            user.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            user.Fwd = new UserFwd { IsOn = true };
            user.FwdAll = new UserFwdAll { IsOn = true };
            user.FwdNoAnswer = new UserFwdNoAnswer { IsOn = true };
            user.FwdOnBusy = new UserFwdOnBusy { IsOn = true };
            // Each forwarding setter raises its own property name, once each, in assignment order.
            Assert.Equal(new[] { "Fwd", "FwdAll", "FwdNoAnswer", "FwdOnBusy" }, raised);
        }

        [Fact]
        public void RemovingAGroupTakesItFromItsContacts()
        {
            var user = Book();
            var g = new Group { Comment = "Team" };
            user.Add(g);
            g.AddContact(user.Contacts[0]);
            // Removing the group from the user also removes it from its member contacts' Groups.
            user.Remove(g);
            Assert.Empty(user.Groups);
            Assert.Empty(user.Contacts[0].Groups);
        }

        [Fact]
        public void TheSavedBookLoadsIntoTheShownUser()
        {
            var user = Book();
            user.Marker = "m1";
            var g = new Group { Comment = "Team" };
            user.Add(g);
            g.AddContact(user.Contacts[1]);
            // Handlers are attached to the user and to a contact before saving, so serialisation
            // has to succeed with subscribers present.
            user.PropertyChanged += (s, e) => { };
            user.Contacts[1].PropertyChanged += (s, e) => { };
            user.Add(new SmsLogItem { Number = "101" });

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, user);
            stream.Position = 0;
            var shown = new AppUser();
            ((AppUser)formatter.Deserialize(stream)).Copy(shown);

            Assert.Equal("m1", shown.Marker);
            Assert.Equal(new[] { "Anna", "Bob", "Ann" }, shown.Contacts.Select(c => c.Comment));
            // After Copy, contacts point back to the shown user, and a contact's group is the same
            // object as the one in shown.Groups. The marker, contact order and phones survive the
            // round trip.
            Assert.Same(shown, shown.Contacts[1].AppUser);
            Assert.Same(shown.Groups[0], shown.Contacts[1].Groups[0]);
            Assert.Equal("600700800", shown.Contacts[1].Phones[0].Number);
            Assert.Empty(shown.History);
        }

        [Fact]
        public void ChannelStateSumsUpTheCallState()
        {
            // A channel with no CallsState or with RELEASE is FREE, NEW_CALL makes it RING and
            // HOLD_ON makes it BUSY.
            Assert.Equal("FREE", new ChannelItem().State);
            Assert.Equal("FREE", new ChannelItem { CallsState = "RELEASE" }.State);
            Assert.Equal("RING", new ChannelItem { CallsState = "NEW_CALL" }.State);
            Assert.Equal("BUSY", new ChannelItem { CallsState = "HOLD_ON" }.State);

            var user = new AppUser();
            var line = new LineItem { Id = "4" };
            line.Channels.Add(new ChannelItem { ParentId = "4", Index = 1, CallsState = "CONNECT" });
            line.Channels.Add(new ChannelItem { ParentId = "4", Index = 2 });
            // FindChannelToSelect picks the channel without a call state over the connected one.
            Assert.Same(line.Channels[1], user.FindChannelToSelect(line));

            Assert.False(user.HasAnyCall);
            user.InsertChannelToAllLineConnections(line.Channels[0]);
            // Inserting the same channel twice keeps one entry, and the RELEASE channel is still
            // added, so the count is 2.
            user.InsertChannelToAllLineConnections(line.Channels[0]);
            user.InsertChannelToAllLineConnections(new ChannelItem { ParentId = "4", CallsState = "RELEASE" });
            Assert.True(user.HasAnyCall);
            Assert.Equal(2, user.AllLineConnections.Count);
            user.ClearHistoryForLineID("4");
            Assert.Same(line.Channels[0], user.AllLineConnections.Single());
        }
    }
}
