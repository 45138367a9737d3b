/*
 * Exercises three pieces of model state without any controller: reuse of freed call ids by the id
 * allocator, page building in the paged book collector as rows arrive, and how RouteState merges
 * successive Route events. Each test builds its object fresh and drives it through an ordered
 * sequence of calls. Each assert therefore checks state left by the calls before it, not an
 * isolated result.
 */
using System.Linq;
using QualaZo.Model.Actions;
using QualaZo.Model.CallsState;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Storage.Book;
using Xunit;

namespace QualaZo.Tests.QualaZoModel
{
    public class ModelStateTests
    {
        [Fact]
        public void CIdGenerator_GivesTheLowestFreeIdFromOne()
        {
            var generator = new CIdGenerator();
            // A fresh generator hands out 1 and then 2. After 1 is freed, ShowFreeCid reports 1
            // without taking it, so the next GetCid still returns 1. The call after that skips the
            // used 2 and gives 3.
            Assert.Equal((ushort?)1, generator.GetCid());
            Assert.Equal((ushort?)2, generator.GetCid());
            generator.FreeCid(1);
            Assert.Equal((ushort?)1, generator.ShowFreeCid());
            Assert.Equal((ushort?)1, generator.GetCid());
            Assert.Equal((ushort?)3, generator.GetCid());
        }

        [Fact]
        public void BookCollector_ShowsAPageWhenItIsFull_PagesForwardAndBack()
        {
            var collector = new NoCachePageableBookCollector();
            // With page size 2, the first row alone leaves the collector processing with an empty
            // DataList. The page appears only once the second row completes it.
            collector.Reset(2);

            collector.Add(new BookItem("1", "101", "Anna"));
            Assert.True(collector.IsProcessing);
            Assert.Empty(collector.DataList);
            collector.Add(new BookItem("2", "102", "Bruno"));
            Assert.False(collector.IsProcessing);
            Assert.Equal(new[] { "1", "2" }, collector.DataList.Select(i => i.Id));

            // The book controller's "next page" while the server still sends rows.
            collector.NewSubset();
            // GoNextPageDelayed is called before the next rows arrive. Rows 3 and 4 then fill the
            // second page, which is neither first nor last while the subset is still open.
            collector.GoNextPageDelayed();
            collector.Add(new BookItem("3", "103", "Cyril"));
            collector.Add(new BookItem("4", "104", "Dora"));
            Assert.Equal(new[] { "3", "4" }, collector.DataList.Select(i => i.Id));
            Assert.False(collector.Navi.IsFirst);
            Assert.False(collector.Navi.IsLast);

            // Closing the subset is what makes the current page the last one. Going back then
            // restores rows 1 and 2 as the first page.
            collector.MarkClosed();
            Assert.True(collector.Navi.IsLast);
            collector.GoPrevPage();
            Assert.Equal(new[] { "1", "2" }, collector.DataList.Select(i => i.Id));
            Assert.True(collector.Navi.IsFirst);
        }

        [Fact]
        public void RouteState_MergesEventsPolitely_PromotesTheNewCR_AndTracksHolding()
        {
            var state = new RouteState("5", 12);
            state.UpdateInformation(new Route { State = ECallState.CONNECT, Src_Id = "5", Initiator = new SideInfo { Number = "201" } }, true, false);
            // This HOLD_ON event omits the source id and initiator, and the values from the
            // earlier CONNECT stay in place. The event's NewCallRef 14 becomes CallRef, the old 12
            // moves into OldCr, CONNECT is recorded as PreviousState, and the transfer state
            // becomes HOLDED.
            state.UpdateInformation(new Route { State = ECallState.HOLD_ON, NewCallRef = 14 }, true, false);

            Assert.Equal("5", state.Src_Id);
            Assert.Equal("201", state.Initiator.Number);
            Assert.Equal(14u, state.CallRef);
            Assert.Equal(new[] { 12u }, state.OldCr);
            Assert.Equal(ECallState.CONNECT, state.PreviousState);
            Assert.Equal(ETransferState.HOLDED, state.TransferState);

            // Returning to CONNECT resets the hold tracking to NONE.
            state.UpdateInformation(new Route { State = ECallState.CONNECT }, true, false);
            Assert.Equal(ETransferState.NONE, state.TransferState);
        }
    }
}
