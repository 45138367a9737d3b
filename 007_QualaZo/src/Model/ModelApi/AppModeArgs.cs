/*
 * Carries an application mode and a timer flag as settable properties. A new instance starts in
 * EAppMode.NORMAL with TimerOn true, so callers change only the values that differ.
 */
namespace QualaZo.Model.ModelApi
{
    public class AppModeArgs
    {
        private EAppMode eAppMode;
        private bool timerOn;
        public AppModeArgs()
        {
            this.EAppMode = EAppMode.NORMAL;
            TimerOn = true;
        }

        public EAppMode EAppMode
        {
            get { return eAppMode; }
            set { eAppMode = value; }
        }

        public bool TimerOn
        {
            get { return timerOn; }
            set { timerOn = value; }
        }
    }
}
