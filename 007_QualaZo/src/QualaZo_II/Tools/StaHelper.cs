using System;
using System.Linq;

using System.Windows;
using System.Threading;
using System.Windows.Forms;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Runs Work once on a background STA thread, as clipboard access requires STA. Go returns at
    /// once without waiting.
    /// </summary>
    abstract class StaHelper
    {
        private readonly ManualResetEvent _complete = new ManualResetEvent(false);

        protected abstract void Work();

        public void Go()
        {
            Thread t = new Thread(DoWork);
            // A background thread does not keep the process alive if the app exits mid-copy.
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        private void DoWork()
        {
            try
            {
                // Reset before working so the event marks this run only; finally sets it on both
                // success and failure.
                _complete.Reset();
                Work(); //there is only one chance, otherwise you get a CLIPBRD_E_CANT_OPEN :(
            }
            catch
            {
                // With retry turned off the failure is dropped without a second attempt.
                if (DontRetryWorkOnFailed)
                    return;

                try
                {
                    // One retry after a second; a second failure is swallowed.
                    Thread.Sleep(1000);
                    Work(); //the clipboard could simply be temporarily locked, retry once, fail silently
                }
                catch
                {
                }
            }
            finally
            {
                _complete.Set();
            }
        }

        bool dontRetryWorkOnFailed;
        public bool DontRetryWorkOnFailed
        {
            get { return dontRetryWorkOnFailed; }
            set { dontRetryWorkOnFailed = value; }
        }
    }
}

// Sets clipboard data from a dedicated STA thread so that the value persists.
class SetClipboardHelper : StaHelper
{
    readonly string format;
    readonly object data;
    public SetClipboardHelper(String format, object data)
    {
        this.format = format;
        this.data = data;
    }
    protected override void Work()
    {
        System.Windows.Forms.DataObject dataObj = new System.Windows.Forms.DataObject(format, data);
        try
        {
            System.Windows.Clipboard.SetDataObject(dataObj, true);
        }
        catch
        {
        }
    }
}
