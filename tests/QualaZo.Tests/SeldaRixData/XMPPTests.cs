/*
 * Tests lookups for XMPP accounts and contact communicators. An account saved through
 * XmlSerializer is found again by the login the subscribe window reports. Communicator types are
 * matched with == against a contact's communicator list.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SeldaRix.Data;
using Xunit;

namespace QualaZo.Tests.SeldaRixData
{
    public class XMPPTests
    {
        [Fact]
        public void ASavedAccountIsFoundByTheLoginTheSubscribeWindowReturns()
        {
            var accounts = new XMPPAccounts();
            accounts.Accounts.Add(new XMPPAccount { UserName = "alice", Server = "example.org" });
            accounts.Accounts.Add(new XMPPAccount { UserName = "bob", Server = "example.org" });
            var xs = new XmlSerializer(typeof(XMPPAccounts));
            var sw = new StringWriter();
            xs.Serialize(sw, accounts);
            var saved = (XMPPAccounts)xs.Deserialize(new StringReader(sw.ToString()));

            // After the XML round trip, the chosen account's DisplayInfo equals the saved
            // account's Login, and that is how the selection maps back to a saved account.
            string chosen = accounts.Accounts[1].DisplayInfo;
            Assert.Equal("bob", saved.Accounts.Where(p => p.Login == chosen).Single().UserName);
        }

        [Fact]
        public void ABookContactsOuterAddressIsFoundUnderEveryXMPPName()
        {
            var outer = new Communicator { Name = "Outer: bob@example.org", Typ = CommunicatorType.IM };
            var contact = new Contact { Communicators = new ObservableCollection<Communicator> { new Communicator { Name = "PhoneCTI: 100", Typ = CommunicatorType.Phone }, outer } };
            // The == comparison treats an IM communicator as matching each of the four
            // XMPP-related types, while eSMS finds nothing.
            foreach (var name in new[] { CommunicatorType.XMPP, CommunicatorType.XMPP_JID, CommunicatorType.eXMPP, CommunicatorType.CtipIM })
                Assert.Same(outer, contact.Communicators.Where(p => p.Typ == name).FirstOrDefault());
            Assert.Null(contact.Communicators.Where(p => p.Typ == CommunicatorType.eSMS).FirstOrDefault());
        }

        [Fact]
        public void ASyncedContactsExtensionIsThePhoneCommunicator()
        {
            var cti = new Communicator { Name = "PhoneCTI: 100", Typ = CommunicatorType.Ctip1 };
            var contact = new Contact { Communicators = new ObservableCollection<Communicator> { cti } };
            // A Ctip1 communicator likewise matches a lookup for Phone, and Sipaxx converts to 9.
            Assert.Same(cti, contact.Communicators.Where(p => p.Typ == CommunicatorType.Phone).FirstOrDefault());
            Assert.Equal(9, (int)CommunicatorType.Sipaxx);
        }
    }
}
