using System.Collections.ObjectModel;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.RoutesCollectionFilters;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Tests.QualaZoControllerModel;
using SeldaRix.Data;
using Xunit;

namespace QualaZo.Tests.QualaZoViewController
{
    public class ViewControllerTests
    {
        /// <summary>The call window's queue, joined as PhoneCTIDisplayWindowController.CreateViewFilters joins it.</summary>
        [Fact]
        public void RouteQueue_ShowsRingingAndConnectedCalls_AndFreesTheSlotWhenTheCallEnds()
        {
            var queue = new QueueConnectionController();
            var separator = new RouteStateQueueSeparator(queue);
            var routes = new ObservableCollection<IRouteState>();
            separator.AssignSrcCollection(routes);

            var incoming = new RouteState("100", 10) { State = ECallState.NEW_CALL };
            routes.Add(incoming);
            Assert.Same(incoming, separator.Collection[0]);

            // Own dialling waits outside the queue until the far side rings.
            var dialling = new RouteState("100", 11) { State = ECallState.MAKE_CALL };
            routes.Add(dialling);
            Assert.DoesNotContain(dialling, separator.Collection);
            dialling.State = ECallState.ALERTING;
            Assert.Same(dialling, separator.Collection[1]);

            // A conference ring never takes a slot.
            var conference = new RouteState("100", 12) { State = ECallState.NEW_CALL, RingType = ERingingType.CONF };
            routes.Add(conference);
            Assert.DoesNotContain(conference, separator.Collection);

            incoming.State = ECallState.RELEASE;
            Assert.DoesNotContain(incoming, separator.Collection);
            Assert.False(separator.Collection[0].IsNormalField);
            Assert.Equal(20, separator.Collection.Count);
        }

        [Fact]
        public void RouteStateIsActive_HardRingsAndCallsInProgress()
        {
            var ring = new RouteState("100", 1) { State = ECallState.NEW_CALL, RingType = ERingingType.RING };
            var waiting = new RouteState("100", 2) { State = ECallState.NEW_CALL, RingType = ERingingType.CW };
            var alerting = new RouteState("100", 3) { State = ECallState.ALERTING };
            var parked = new RouteState("100", 4) { State = ECallState.PARKON };

            Assert.True(RouteStateIsActive.IsHardRing(ring));
            Assert.True(RouteStateIsActive.IsActive(ring));
            Assert.True(RouteStateIsActive.IsSoftRing(waiting));
            Assert.False(RouteStateIsActive.IsActive(waiting));
            Assert.True(RouteStateIsActive.IsConnected(alerting));
            Assert.True(RouteStateIsActive.IsActive(alerting));
            Assert.False(RouteStateIsActive.IsActive(parked));
            parked.IsOwnState = true;
            Assert.True(RouteStateIsActive.IsActive(parked));
        }

        /// <summary>The services group the database controller keeps reaches the settings and the services panel.</summary>
        [Fact]
        public void TransmitServices_HandsTheDatabaseServicesToSettingsAndPanel()
        {
            var services = new Group();
            var database = new Fake<IDatabaseControllerPhone>((name, args) => name == "get_ServicesGroup" ? services : null);
            var settings = new Fake<IAppSettingsController>();
            var panel = new Fake<IServicesPanelController>();
            var facade = new Fake<IAppContentFacade>((name, args) =>
            {
                if (name == "ServeDatabaseController") ((DatabaseCmd)args[0]).VisitPhoneCTIDatabaseController(database.Object);
                if (name == "ServeAppSettingsController") ((IAppSettingsCmd)args[0]).VisitAppSettingsController(settings.Object);
                if (name == "ServeServicesPanelController") ((AppCommand)args[0]).VisitServicesPanelController(panel.Object);
                return null;
            });

            Assert.True(new TransmitServicesCmd(facade.Object).Execute());
            Assert.Same(services, settings.Args("Services")[0]);
            Assert.Same(services, panel.Args("Services")[0]);
        }

        /// <summary>Settings open through the canvas; Execute tells whether they were accepted.</summary>
        [Fact]
        public void ShowSettings_OpensThePageAsked_AndReportsTheAnswer()
        {
            bool? answer = true;
            var canvas = new Fake<ICanvasController>((name, args) => name == "ShowSettings" ? answer : null);
            var facade = new Fake<IAppContentFacade>((name, args) =>
            {
                if (name == "ServeAppCanvasController") ((AppCommand)args[0]).VisitAppCanvasController(canvas.Object);
                return null;
            });
            var cmd = new ShowSettingsCmd(facade.Object) { DialogMode = true, SettingsType = SettingsType.FwdConfiguration };

            Assert.True(cmd.Execute());
            Assert.Equal(new object[] { true, SettingsType.FwdConfiguration }, canvas.Args("ShowSettings"));
            answer = null;
            Assert.False(cmd.Execute());
        }
    }
}
