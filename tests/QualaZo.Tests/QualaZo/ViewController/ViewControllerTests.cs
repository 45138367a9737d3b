/*
 * Tests view-controller logic: which route states take a queue slot or count as active, how
 * commands carry data between controllers through a content facade, and two dialog-backed
 * controllers. Collaborators are Fake objects whose handler answers each call by member name. A
 * facade's Serve call is answered by visiting the command on a chosen fake, which is how a command
 * reaches the controller under test. Arguments given to a fake are read back through Args to check
 * what the code passed on.
 */
using System;
using System.Linq;
using System.Reflection;
using QualaZo.Controller;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.LockControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.ViewController.RoutesCollectionFilters;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QUALAVIK.Control;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Tests.QualaZoControllerModel;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.ServicesConfigControls;
using SeldaRix.Data;
using Xunit;

namespace QualaZo.Tests.QualaZoViewController
{
    public class ViewControllerTests
    {
        /// <summary>Which route states take a slot of the call window's queue (QueueConnectionController asks this filter).</summary>
        [Fact]
        public void RouteQueueFilter_QueuesRingingConnectedAndHeldCalls_NotOwnDiallingOrTheEnd()
        {
            var filter = new RouteStateQueueFilter();
            // Ringing, proceeding, connected, held, parked and disconnecting routes all pass the
            // filter.
            foreach (var state in new[] { ECallState.NEW_CALL, ECallState.ALERTING, ECallState.PROCEEDING, ECallState.CONNECT, ECallState.HOLD_ON, ECallState.PARKON, ECallState.DISCONNECT })
                Assert.True(filter.FilterItem(new RouteState("100", 1) { State = state }));
            // Own dialling and the two finished states are rejected, and so is an object that is
            // not a RouteState.
            foreach (var state in new[] { ECallState.MAKE_CALL, ECallState.RELEASE, ECallState.END_CALL })
                Assert.False(filter.FilterItem(new RouteState("100", 1) { State = state }));
            Assert.False(filter.FilterItem("not a route"));
        }

        /// <summary>With more rows shown than the queue holds and every slot ringing, one more ringing call joins at the end.</summary>
        [Fact]
        public void ConnectionQueue_ShowingMoreRowsThanItHolds_TakesOneMoreRingingCall()
        {
            var queue = new QueueConnectionController();
            // Showing 25 rows, more than the queue's slots, is the condition that lets the 21st
            // ringing call be accepted once the slots are full.
            queue.SetVisibleItemCount(25);
            // Placing a new call; the public way in first asks GalroliaSettings, which cannot load under Mono.
            var place = typeof(QueueConnectionController).GetMethod("InsertMoveOther", BindingFlags.NonPublic | BindingFlags.Instance);

            // Each call is placed into the separated field as a hard-ringing NEW_CALL with CallRef
            // 1 to 21. The placing method is not public, so it is called through reflection.
            for (uint cr = 1; cr <= 21; cr++)
                place.Invoke(queue, new object[] { queue.SeparatedField.Value, new RouteState("100", cr) { State = ECallState.NEW_CALL, RingType = ERingingType.RING } });

            // All 21 call refs remain in arrival order, so the extra call joined at the end and
            // none was dropped.
            Assert.Equal(Enumerable.Range(1, 21).Select(cr => (uint?)cr), queue.List.Select(r => r.CallRef));
        }

        [Fact]
        public void RouteStateIsActive_HardRingsAndCallsInProgress()
        {
            var ring = new RouteState("100", 1) { State = ECallState.NEW_CALL, RingType = ERingingType.RING };
            var waiting = new RouteState("100", 2) { State = ECallState.NEW_CALL, RingType = ERingingType.CW };
            var alerting = new RouteState("100", 3) { State = ECallState.ALERTING };
            var parked = new RouteState("100", 4) { State = ECallState.PARKON };

            // A NEW_CALL with RingType RING is a hard ring and counts as active. With CW it is a
            // soft ring and does not count as active.
            Assert.True(RouteStateIsActive.IsHardRing(ring));
            Assert.True(RouteStateIsActive.IsActive(ring));
            Assert.True(RouteStateIsActive.IsSoftRing(waiting));
            Assert.False(RouteStateIsActive.IsActive(waiting));
            // ALERTING counts as connected and therefore active.
            Assert.True(RouteStateIsActive.IsConnected(alerting));
            Assert.True(RouteStateIsActive.IsActive(alerting));
            // A parked route is inactive until IsOwnState is set, which makes it active.
            Assert.False(RouteStateIsActive.IsActive(parked));
            parked.IsOwnState = true;
            Assert.True(RouteStateIsActive.IsActive(parked));
        }

        /// <summary>The services group the database controller keeps reaches the settings and the services panel.</summary>
        [Fact]
        public void TransmitServices_HandsTheDatabaseServicesToSettingsAndPanel()
        {
            var services = new Group();
            // The database fake answers only the ServicesGroup getter and returns one Group
            // instance, so Assert.Same can follow that object to both receivers.
            var database = new Fake<IDatabaseControllerPhone>((name, args) => name == "get_ServicesGroup" ? services : null);
            var settings = new Fake<IAppSettingsController>();
            var panel = new Fake<IServicesPanelController>();
            // The facade fake dispatches each Serve call by visiting the command on the matching
            // fake, in place of routing commands to controllers.
            var facade = new Fake<IAppContentFacade>((name, args) =>
            {
                if (name == "ServeDatabaseController") ((DatabaseCmd)args[0]).VisitPhoneCTIDatabaseController(database.Object);
                if (name == "ServeAppSettingsController") ((IAppSettingsCmd)args[0]).VisitAppSettingsController(settings.Object);
                if (name == "ServeServicesPanelController") ((AppCommand)args[0]).VisitServicesPanelController(panel.Object);
                return null;
            });

            // Execute returns true. The same group object, not a copy, is set as Services on both
            // the settings controller and the services panel.
            Assert.True(new TransmitServicesCmd(facade.Object).Execute());
            Assert.Same(services, settings.Args("Services")[0]);
            Assert.Same(services, panel.Args("Services")[0]);
        }

        /// <summary>Settings open through the canvas; Execute tells whether they were accepted.</summary>
        [Fact]
        public void ShowSettings_OpensThePageAsked_AndReportsTheAnswer()
        {
            bool? answer = true;
            // The canvas fake answers ShowSettings with the current value of answer, which the
            // lambda captures, so changing answer later changes the next result.
            var canvas = new Fake<ICanvasController>((name, args) => name == "ShowSettings" ? answer : null);
            var facade = new Fake<IAppContentFacade>((name, args) =>
            {
                if (name == "ServeAppCanvasController") ((AppCommand)args[0]).VisitAppCanvasController(canvas.Object);
                return null;
            });
            var cmd = new ShowSettingsCmd(facade.Object) { DialogMode = true, SettingsType = SettingsType.FwdConfiguration };

            Assert.True(cmd.Execute());
            // Dialog mode and settings type reach ShowSettings in that order, and a true answer
            // makes Execute return true.
            Assert.Equal(new object[] { true, SettingsType.FwdConfiguration }, canvas.Args("ShowSettings"));
            // A null answer makes Execute return false, the same as a refusal would.
            answer = null;
            Assert.False(cmd.Execute());
        }

        /// <summary>The XMPP subscribe window: the address is checked from the user's accounts and the account chosen there reaches the caller.</summary>
        [Fact]
        public void XMPPSubscribe_ChecksTheAddress_AndHandsOnTheChosenAccount()
        {
            // xmpp is declared before it is assigned so that its own handler can use xmpp.Object
            // when it visits XMPP commands on itself.
            Fake<IXMPPController> xmpp = null;
            xmpp = new Fake<IXMPPController>((name, args) =>
            {
                if (name == "ServeXMPPController") ((IXMPPControllerCommand)args[0]).VisitXMPPController(xmpp.Object);
                return null;
            });
            // Only the XMPP command factory is real. The content facade and GUI dialog are fakes
            // with no handler.
            var factory = new CommandFactory(new Fake<IContentFacade>().Object, new Fake<IGUIDialog>().Object)
            {
                XMPPControllerCommandsFactory = new XMPPControllerCommandsFactory(xmpp.Object)
            };
            var window = new Fake<IXMPPSubscribeAccountControl>();
            var controller = new PhoneCTIXMPPSubscribeController(window.Object, factory);
            string chosen = null;

            // SubscribeAccount returns true, opens the window with ShowWindow(false) and asks the
            // XMPP controller to check the given address.
            Assert.True(controller.SubscribeAccount("anna@example.org", (sender, e) => chosen = e.Data));
            Assert.Equal(new object[] { false }, window.Args("ShowWindow"));
            Assert.Equal(new object[] { "anna@example.org" }, xmpp.Args("CheckSubscribe"));

            ((EventHandler<DataEventArgs<string>>)window.Args("add_OnResult")[0])(window.Object, new DataEventArgs<string>("me@example.org"));
            Assert.Equal("me@example.org", chosen);
        }

        /// <summary>The services panel's lock command: the dialog shows the lock's password and only an OK writes the new one back.</summary>
        [Fact]
        public void ConfigLock_WritesThePasswordBackOnlyOnOk()
        {
            bool ok = true;
            // ShowDialog answers with the current ok, and the dialog reports 4321 as the edited
            // password.
            var dialog = new Fake<ILockConfigControl>((name, args) => name == "ShowDialog" ? (object)ok : name == "get_Password" ? "4321" : null);
            var controller = new PhoneCTILockConfigController(dialog.Object, new CommandFactory(new Fake<IContentFacade>().Object, new Fake<IGUIDialog>().Object));
            var facade = new Fake<IContentFacade>((name, args) =>
            {
                // The facade routes lock commands to the controller built above, which holds the
                // dialog.
                if (name == "ServeLockConfigController") controller.ServeLockConfigController((ILockCtrlCmd)args[0]);
                return null;
            });
            var service = new ContactLock { Pass = "1234" };

            // The dialog is first given the service's current password. On OK the dialog's
            // password replaces it and Execute returns true.
            Assert.True(new ConfigLockCmd(facade.Object) { Contact = service }.Execute());
            Assert.Equal(new object[] { "1234" }, dialog.Args("set_Password"));
            Assert.Equal("4321", service.Pass);

            // With ok false, Execute returns false and Pass keeps its value. Pass is reset first
            // so the check does not see the earlier write.
            ok = false;
            service.Pass = "1234";
            Assert.False(new ConfigLockCmd(facade.Object) { Contact = service }.Execute());
            Assert.Equal("1234", service.Pass);
        }

        /// <summary>The settings' "find server": an exchange's v1 reply whose address carries no port.</summary>
        [Fact]
        public void FoundServer_AddressWithoutPort_KeepsTheAddress()
        {
            // An address with no port part is kept whole as IPAddress, and Port is an empty string
            // rather than null.
            var server = new USRv1(Service.XML, "192.168.1.10");
            Assert.Equal("192.168.1.10", server.IPAddress);
            Assert.Equal("", server.Port);
        }
    }
}
