/*
 * Keeps one SignalR hub connection to the server and turns the messages the server pushes into
 * .NET events for the app's pages. The constructor builds the connection with automatic reconnect
 * and wires each hub method name to one event, passing the untyped payload through a small args
 * class. Callers open the connection with StartConnection or CheckSignalRConnection and close it
 * with StopConection. When the connection is restored by reconnect or restarted by
 * CheckSignalRConnection, its new ID is sent to the server through RestServices.
 * MainPage.SignalRStateChanged receives the state name only after the server reports NoError.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNetCore.SignalR.Client;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.Services
{
    public class SignalRService
    {
        /// <summary>
        /// Public and shared with callers; every method here reads its State or ConnectionId. A
        /// HubConnection assigned from outside would not carry the handlers registered in the
        /// constructor.
        /// </summary>
        public HubConnection ConnectionHub;

        /// <summary>
        /// Read from GlobalParameter when the instance is created. Field initializers run before
        /// the constructor body, so the address is set by the time WithUrl uses it, and a later
        /// route change does not affect an existing instance.
        /// </summary>
        private string HubAddress = GlobalParameter.Instance.ApiRoute.HubAddress;

        /// <summary>
        /// Each event is raised by the hub handler registered in the constructor, and the hub
        /// method name does not always match the event name. For example, ServiceOrderCompleted
        /// raises ProcessReachDestination, UpdateCompletedOrderStatus raises ProcessOrderCompleted
        /// and ContinueSalesOrder raises ProcessMoveOn.
        /// </summary>
        public event EventHandler<ReturnDriverEventArgs> ProcessWaitForDriver;
        public event EventHandler<ReturnDriverDriverArrivedEventArgs> ProcessDriverArrived;
        public event EventHandler<ReturnCustomerOnboardEventArgs> ProcessCustomerOnboard;
        public event EventHandler<ReturnDriverReachDestinationEventArgs> ProcessReachDestination;
        public event EventHandler<ReturnPaymentResultEventArgs> ProcessPaymentResult;
        public event EventHandler<ReturnOrderRejectedEventArgs> ProcessOrderRejected;
        public event EventHandler<ReturnDriverPositionEventArgs> ProcessUpdatePosition;
        public event EventHandler<ReturnOrderCompletedEventArgs> ProcessOrderCompleted;
        public event EventHandler<ReturnReachTheStopPointEventArgs> ProcessReachStopPoint;
        public event EventHandler<ReturnMoveOnEventArgs> ProcessMoveOn;
        public event EventHandler<ReturnNewPassengerCallerEventArgs> ProcessNewPassengerCaller;
        public event EventHandler<ReturnDataAppWebViewEventArgs> ProcessDataAppWebView;

        public SignalRService()
        {
            // WithAutomaticReconnect is what drives the Reconnecting and Reconnected handlers
            // below. A manual StopAsync does not trigger them.
            ConnectionHub = new HubConnectionBuilder()
                .WithUrl(HubAddress)
                .WithAutomaticReconnect()
                .Build();

            // Handlers are registered here, before any StartAsync, so messages that arrive as soon
            // as the connection opens already have a target. Each handler passes the payload on
            // unchanged as object, so subscribers must cast or parse it themselves.
            ConnectionHub.On<object>("DriverAcceptedSalesOrder", (data) =>
            {
                ProcessWaitForDriver?.Invoke(this, new ReturnDriverEventArgs(data));
            });

            ConnectionHub.On<object>("DriverArrivedVenue", (data) =>
            {
                ProcessDriverArrived?.Invoke(this, new ReturnDriverDriverArrivedEventArgs(data));
            });

            ConnectionHub.On<object>("CustomerOnBoard", (data) =>
            {
                ProcessCustomerOnboard?.Invoke(this, new ReturnCustomerOnboardEventArgs(data));
            });

            ConnectionHub.On<object>("ServiceOrderCompleted", (data) =>
            {
                ProcessReachDestination?.Invoke(this, new ReturnDriverReachDestinationEventArgs(data));
            });

            ConnectionHub.On<object>("PaymentSuccessService", (data) =>
            {
                ProcessPaymentResult?.Invoke(this, new ReturnPaymentResultEventArgs(data));
            });

            ConnectionHub.On<object>("SalesOrderRejected", (data) =>
            {
                ProcessOrderRejected?.Invoke(this, new ReturnOrderRejectedEventArgs(data));
            });

            ConnectionHub.On<object>("UpdateCompletedOrderStatus", (data) =>
            {
                ProcessOrderCompleted?.Invoke(this, new ReturnOrderCompletedEventArgs(data));
            });

            ConnectionHub.On<object>("DataAppWebView", (data) =>
            {
                ProcessDataAppWebView?.Invoke(this, new ReturnDataAppWebViewEventArgs(data));
            });

            ConnectionHub.On<object>("ArrivedAtStopPoint", (data) =>
            {
                ProcessReachStopPoint?.Invoke(this, new ReturnReachTheStopPointEventArgs(data));
            });
            ConnectionHub.On<object>("ContinueSalesOrder", (data) =>
            {
                ProcessMoveOn?.Invoke(this, new ReturnMoveOnEventArgs(data));
            });
            ConnectionHub.On<object>("NewPassengerCaller", (data) =>
            {
                ProcessNewPassengerCaller?.Invoke(this, new ReturnNewPassengerCallerEventArgs(data));
            });
            // Like the other handlers, this runs on a SignalR client thread rather than the UI
            // thread, so a subscriber that updates UI has to marshal back to it.
            ConnectionHub.On<object>("UpdatePosition", (data) =>
            {
                ProcessUpdatePosition?.Invoke(this, new ReturnDriverPositionEventArgs(data));
            });

            // Only tells MainPage that the connection is retrying; the string is the state name
            // the page receives.
            ConnectionHub.Reconnecting += async (error) =>
            {
                MainPage.SignalRStateChanged?.Invoke("Reconnecting", new EventArgs());
            };

            // A reconnected hub connection has a new ConnectionId, so the server has to be given
            // it before it can address this client again. The page hears "Reconnected" only if
            // that update returns NoError, and any exception is reported to App Center instead of
            // escaping the event handler.
            ConnectionHub.Reconnected += async (error) =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(ConnectionHub.ConnectionId))
                    {
                        var result = await GlobalParameter.Instance.RestServices.UpdateSignalRConnectionID(ConnectionHub.ConnectionId);
                        if (result.Error == ErrorCode.NoError)
                        {
                            MainPage.SignalRStateChanged?.Invoke("Reconnected", new EventArgs());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            };
        }

        /// <summary>
        /// Returns the current ID, without restarting, when one exists. Otherwise it starts the hub
        /// only from Disconnected. While Connecting or Reconnecting, and after any exception, it
        /// returns an empty string, so callers treat empty as no connection ID. Unlike
        /// CheckSignalRConnection, it does not send the ID to the server.
        /// </summary>
        public async Task<string> StartConnection()
        {
            try
            {
                if (!string.IsNullOrEmpty(ConnectionHub.ConnectionId))
                {
                    return ConnectionHub.ConnectionId;
                }

                if (ConnectionHub.State == HubConnectionState.Disconnected)
                {
                    await ConnectionHub.StartAsync();
                    return ConnectionHub.ConnectionId;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Being async void, this cannot be awaited, and its failures surface only through
        /// Crashes.TrackError. After StopAsync the state is Disconnected, so a later
        /// StartConnection or CheckSignalRConnection can start the hub again.
        /// </summary>
        public async void StopConection()
        {
            try
            {
                await ConnectionHub.StopAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Restarts the hub only when it is fully Disconnected, leaving a Connecting or
        /// Reconnecting hub to finish on its own. It then sends the new ID to the server and raises
        /// "Connected" only on NoError. Being async void, it returns to its caller at the first
        /// await.
        /// </summary>
        public async void CheckSignalRConnection()
        {
            try
            {
                if (ConnectionHub.State == HubConnectionState.Disconnected)
                {
                    await ConnectionHub.StartAsync();
                    if (!string.IsNullOrEmpty(ConnectionHub.ConnectionId))
                    {
                        var result = await GlobalParameter.Instance.RestServices.UpdateSignalRConnectionID(ConnectionHub.ConnectionId);
                        if (result.Error == ErrorCode.NoError)
                        {
                            MainPage.SignalRStateChanged?.Invoke("Connected", new EventArgs());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Raises ProcessNewPassengerCaller locally, with no server message, a null sender and null
        /// data, so subscribers must not assume either is set.
        /// </summary>
        public void RaiseNewPassengerCallerEvent()
        {
            ProcessNewPassengerCaller?.Invoke(null, new ReturnNewPassengerCallerEventArgs(null));
        }
    }

    /// <summary>
    /// Each args class below carries one hub payload exactly as its handler received it. data is
    /// assigned once in the constructor and is read-only to other code.
    /// </summary>
    public class ReturnDriverEventArgs
    {
        public object data { get; private set; }

        public ReturnDriverEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnDriverDriverArrivedEventArgs
    {
        public object data { get; private set; }

        public ReturnDriverDriverArrivedEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnCustomerOnboardEventArgs
    {
        public object data { get; private set; }

        public ReturnCustomerOnboardEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnDriverReachDestinationEventArgs
    {
        public object data { get; private set; }

        public ReturnDriverReachDestinationEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnPaymentResultEventArgs
    {
        public object data { get; private set; }

        public ReturnPaymentResultEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnOrderRejectedEventArgs
    {
        public object data { get; private set; }

        public ReturnOrderRejectedEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnOrderCompletedEventArgs
    {
        public object data { get; private set; }

        public ReturnOrderCompletedEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnDriverPositionEventArgs
    {
        public object data { get; private set; }

        public ReturnDriverPositionEventArgs(object obj)
        {
            data = obj;
        }
    }

    public class ReturnReachTheStopPointEventArgs
    {
        public object data { get; private set; }

        public ReturnReachTheStopPointEventArgs(object obj)
        {
            data = obj;
        }
    }
    public class ReturnMoveOnEventArgs
    {
        public object data { get; private set; }

        public ReturnMoveOnEventArgs(object obj)
        {
            data = obj;
        }
    }
    public class ReturnDataAppWebViewEventArgs
    {
        public object data { get; private set; }

        public ReturnDataAppWebViewEventArgs(object obj)
        {
            data = obj;
        }
    }
    /// <summary>
    /// Also created with null data by RaiseNewPassengerCallerEvent, not only from the hub message.
    /// </summary>
    public class ReturnNewPassengerCallerEventArgs
    {
        public object data { get; private set; }

        public ReturnNewPassengerCallerEventArgs(object obj)
        {
            data = obj;
        }
    }

}
