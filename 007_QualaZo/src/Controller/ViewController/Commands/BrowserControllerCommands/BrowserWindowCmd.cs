namespace QualaZo.Controller.ViewController.Commands.BrowserControllerCommands
{
    using QualaZo.Controller.Commands;
    /// <summary>
    /// класс команды для фасада контроллера окна браузера
    /// </summary>
    public class BrowserWindowCmd : IBrowserWindowCtrlCmd, IAbstractCommand
    {
        /// <summary>
        /// заголовок окна
        /// </summary>
        private string title;
        /// <summary>
        /// ширина окна в пикселях
        /// </summary>
        private int width;
        /// <summary>
        /// высота окна в пикселях
        /// </summary>
        private int height;
        /// <summary>
        /// адрес URL
        /// </summary>
        private string url;
        /// <summary>
        /// показывает выполнена команда или нет
        /// </summary>
        private bool isDone = false;
        /// <summary>
        /// фасад контроллера окна браузера
        /// </summary>
        private IBrowserWindowControllerElement cFacade = null;

        /// <summary>
        /// A null facade throws ArgumentNullException, so cFacade is never null in Execute.
        /// </summary>
        public BrowserWindowCmd(IBrowserWindowControllerElement cFacade)
        {

            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
                throw new System.ArgumentNullException();
        }
        #region IBrowserWindowCmdProperties Members

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        #endregion

        #region IBrowserWindowCmdVisitor Members

        public void VisitBrowserController(IBrowserWindowController controller)
        {
            // Title, width, height and URL are passed as set, with no checks here. Unset values
            // arrive as null or 0.
            controller.ShowURL(this.Title, this.Width, this.Height, this.URL);
            // Set only after ShowURL returns, so an exception leaves the command not done.
            isDone = true;
        }

        #endregion

        #region IAbstractCommand Members
        /// <summary>
        /// метод,выполняющий команду
        /// </summary>
        public bool Execute()
        {
            // Reset so a reused command reports only this run. It returns true only if the facade
            // calls VisitBrowserController within ServeBrowserController.
            isDone = false;
            cFacade.ServeBrowserController(this);
            return isDone;
        }
        #endregion
    }
}
