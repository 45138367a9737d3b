/*
 * Tests SmsLogItem's static readers of conference user data, an XML fragment with Id, Name,
 * SystemMsg and Parts elements. Each reader returns one element's content, parsed where needed, or
 * null when it is absent.
 */
using SeldaRix.Data.History;
using Xunit;

namespace QualaZo.Tests.SeldaRixData
{
    public class SmsLogItemTests
    {
        // As the call controller writes it for a conference message.
        const string Added = "<Conference><Id>c7</Id><Name>Team</Name><SystemMsg>ADD 103;104;</SystemMsg><Parts>l101;102;103;104;</Parts></Conference>";

        [Fact]
        public void ConferenceUserDataIsReadBack()
        {
            Assert.Equal("c7", SmsLogItem.GetConferenceIDFromUserData(Added));
            Assert.Equal("Team", SmsLogItem.GetConferenceNameFromUserData(Added));
            // Parts is split on semicolons into four entries with no empty trailing entry, and the
            // first entry keeps its leading l.
            Assert.Equal(new[] { "l101", "102", "103", "104" }, SmsLogItem.GetConferencePartsFromUserData(Added));
            MsgTypeObject add = SmsLogItem.GetConferenceMessageFromUserData(Added);
            // The ADD keyword becomes Add, and the rest of SystemMsg, trailing semicolon included,
            // is kept as Number.
            Assert.Equal(ETypeOfChatMsgAction.Add, add.TypeOfAction);
            Assert.Equal("103;104;", add.Number);
        }

        [Fact]
        public void RemovalsAndPlainMessagesAreTold()
        {
            var left = SmsLogItem.GetConferenceMessageFromUserData("<Conference><Id>c7</Id><SystemMsg>ABB 101</SystemMsg><Parts>102;</Parts></Conference>");
            // ABB maps to Abandon and DEL maps to Remove.
            Assert.Equal(ETypeOfChatMsgAction.Abandon, left.TypeOfAction);
            Assert.Equal("101", left.Number);
            Assert.Equal(ETypeOfChatMsgAction.Remove, SmsLogItem.GetConferenceMessageFromUserData("<Conference><SystemMsg>DEL 102</SystemMsg></Conference>").TypeOfAction);

            // Without SystemMsg the message reader returns null. The id reader also returns null
            // for a non-conference fragment, and the parts reader for null input.
            Assert.Null(SmsLogItem.GetConferenceMessageFromUserData("<Conference><Id>c7</Id><Parts>l101;</Parts></Conference>"));
            Assert.Null(SmsLogItem.GetConferenceIDFromUserData("<Notify>Message displayed</Notify>"));
            Assert.Null(SmsLogItem.GetConferencePartsFromUserData(null));
        }
    }
}
