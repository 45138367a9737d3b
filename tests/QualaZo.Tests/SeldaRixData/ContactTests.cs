/*
 * Tests Contact's number rules: which number is the default, when CLIR hides it, and whether a
 * contact has anything to call. It also covers cloning, unread threads, change notification from
 * phones, the messages calendar, comparing numbers and detecting mobiles. WithPhones builds a
 * contact with an optional Number and phones whose Ids count up from 1.
 */
using System.Collections.ObjectModel;
using SeldaRix.Data;
using SeldaRix.Data.History;
using Xunit;

namespace QualaZo.Tests.SeldaRixData
{
    public class ContactTests
    {
        static Contact WithPhones(string number, params string[] phones)
        {
            var c = new Contact { Number = number };
            // Ids start at 1, and the tests below use DefaultPhoneId 0 to select the contact's own
            // Number.
            int id = 1;
            foreach (string p in phones)
                c.Add(new Phone { Id = id++, Number = p });
            return c;
        }

        [Fact]
        public void DefaultNumberFollowsDefaultPhoneIdThenNumberThenFirstPhone()
        {
            var c = WithPhones("100", "200", "300");
            c.DefaultPhoneId = 0;
            // DefaultPhoneId 0 selects Number. Id 2 selects the second phone, so DefaultNumber is
            // that Phone object and DefaultNumberText gives its digits.
            Assert.Equal("100", c.DefaultNumber);
            c.DefaultPhoneId = 2;
            Assert.Same(c.Phones[1], c.DefaultNumber);
            Assert.Equal("300", c.DefaultNumberText);

            var noNumber = WithPhones(null, "200", "300");
            // With no Number and an Id that matches no phone, the first phone is used.
            noNumber.DefaultPhoneId = 7;
            Assert.Equal("200", noNumber.DefaultNumber);
        }

        [Fact]
        public void DefaultNumberTextWithCLIRHidesByThePhoneOrTheContact()
        {
            var c = WithPhones("100", "200");
            c.DefaultPhoneId = 1;
            // CLIR on the selected phone blanks the text. With the contact's own Number selected,
            // only the contact's CLIR blanks it.
            c.Phones[0].CLIR = true;
            Assert.Equal(string.Empty, c.DefaultNumberTextWithCLIR);

            c.DefaultPhoneId = 0;
            Assert.Equal("100", c.DefaultNumberTextWithCLIR);
            c.CLIR = true;
            Assert.Equal(string.Empty, c.DefaultNumberTextWithCLIR);
        }

        [Fact]
        public void HasNumberRules()
        {
            var onlyPhone = WithPhones(null, "200");
            // HasNumber looks only at Number, while HasAnyNumber also counts phones, and an empty
            // contact has neither.
            Assert.False(onlyPhone.HasNumber);
            Assert.True(onlyPhone.HasAnyNumber);
            Assert.False(new Contact().HasAnyNumber);

            // An app-user contact whose default is its own Number has nothing to call.
            var own = WithPhones("100", "200");
            own.IsAppUserContact = true;
            own.DefaultPhoneId = 0;
            // With DefaultPhoneId 0 the default is the contact's own Number, so HasNumberToCall is
            // false. Pointing the default at phone 1 makes it true.
            Assert.False(own.HasNumberToCall);
            own.DefaultPhoneId = 1;
            Assert.True(own.HasNumberToCall);
        }

        [Fact]
        public void CloneCopiesPhonesButNotGroupsAndCloneAsPrivateDropsTheId()
        {
            var c = WithPhones("100", "200");
            c.Id = 5;
            c.Comment = "Anna";
            c.IsFavourite = true;
            c.Private = false;
            var g = new Group { Comment = "Team" };
            g.AddContact(c);

            // Clone makes new Phone objects with the same numbers and leaves Groups empty. The
            // clone has SyncFavorite set and still Equals the source.
            var clone = (Contact)c.Clone();
            Assert.NotSame(c.Phones[0], clone.Phones[0]);
            Assert.Equal("200", clone.Phones[0].Number);
            Assert.Empty(clone.Groups);
            Assert.True(clone.SyncFavorite);
            Assert.True(c.Equals(clone));

            // CloneAsPrivate resets Id to 0, sets Private and keeps the same group objects, and
            // the result is not equal to the source.
            var priv = c.CloneAsPrivate();
            Assert.Equal(0, priv.Id);
            Assert.True(priv.Private);
            Assert.Same(g, priv.Groups[0]);
            Assert.False(c.Equals(priv));
        }

        [Fact]
        public void SetAsReadClearsEveryUnreadThread()
        {
            var c = new Contact();
            c.SmsLog.Add(new SmsLogItem { IsUnread = true });
            c.SmsLog.Add(new SmsLogItem { IsUnread = false });
            Assert.True(c.HasUnread());
            // SetAsRead clears IsUnread on every thread, so HasUnread turns false.
            c.SetAsRead();
            Assert.False(c.HasUnread());
        }

        [Fact]
        public void APhoneEditIsRaisedAsContactAndMessagesMarkOneDayEach()
        {
            var c = WithPhones("100", "200");
            string raised = null;
            c.PropertyChanged += (s, e) => raised = e.PropertyName;
            // Editing a phone's number raises PropertyChanged on the contact under the name
            // Contact.
            c.Phones[0].Number = "201";
            Assert.Equal("Contact", raised);

            var day = new System.DateTime(2024, 5, 6, 10, 0, 0);
            var sli = new SmsLogItem { Number = "100", IsIncomming = true };
            sli.ContentList.Add(new SmsLogItem.SmsContentItem { Content = "a", ArrivalTime = day });
            sli.ContentList.Add(new SmsLogItem.SmsContentItem { Content = "b", ArrivalTime = day.AddHours(1) });
            // There are three messages on two days: two on one day an hour apart and one a day
            // earlier.
            sli.ContentList.Add(new SmsLogItem.SmsContentItem { Content = "c", ArrivalTime = day.AddDays(-1) });
            c.SmsLog.Add(sli);
            // GenerateMessagesCalendar keeps one date per day in ascending order: the earlier day,
            // then the day of the first two messages.
            c.GenerateMessagesCalendar();
            Assert.Equal(new[] { day.Date.AddDays(-1), day.Date }, System.Linq.Enumerable.Select(c.MessagesDates, d => d.Date));
        }

        [Fact]
        public void CompareByAllPhoneNumberMatchesAnySharedNumber()
        {
            // One shared number is enough, whether it sits in Number or in a phone on either side.
            Assert.True(WithPhones("100", "200").CompareByAllPhoneNumber(WithPhones(null, "300", "100")));
            Assert.False(WithPhones("100", "200").CompareByAllPhoneNumber(WithPhones("101", "201")));
        }

        [Fact]
        public void MobileNumbersAreThePhonesFlaggedMobile()
        {
            var c = WithPhones(null, "0048601002003", "221234567");
            c.Phones[0].MobilePhone = true;
            Assert.True(c.HasAnyMobilePhone);
            // The flagged phone's number written with 00 matches the same digits written with +,
            // while an unflagged phone's number is not reported as mobile.
            Assert.True(c.IsMobileNumber("+48601002003"));
            Assert.False(c.IsMobileNumber("221234567"));
            c.Phones[0].MobilePhone = false;
            Assert.False(c.HasAnyMobilePhone);
        }
    }
}
