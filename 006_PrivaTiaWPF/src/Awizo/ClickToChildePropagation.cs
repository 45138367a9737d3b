/*
 * Turns a mouse click anywhere on the grid into input for the Button that is its first child.
 * OnMouseDown keeps the press and marks it handled. OnMouseUp then queues two Background-priority
 * dispatcher operations, which run in order: the first focuses the button, sends NativeSendInput
 * with true and re-raises the kept press on the button, and the second sends the same code with
 * false.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PrivaTia.WPF.Keyboards;
using System.Threading;

namespace PrivaTia.WPF.Awizo
{
    public class ClickToChildePropagation : Grid
    {
        /// <summary>
        /// Holds the last press seen by the grid and is null until the first one; it is not cleared
        /// after being re-raised.
        /// </summary>
        private MouseButtonEventArgs mouseDownArg = null;
        /// <summary>
        /// A transparent brush, unlike a null background, makes the grid's empty area hit-testable,
        /// so presses and releases over it reach these overrides.
        /// </summary>
        public ClickToChildePropagation()
        {
            //ce je grid prevec majhn ali bla bla da eventi mousedonw
            Background = Brushes.Transparent;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            mouseDownArg = e;
            base.OnMouseDown(e);
            // The press is marked handled after the base call, so it stops bubbling past this
            // grid.
            e.Handled = true;

            

        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            //ce je ni v gesla ga ne bo verificiral najprej je potrebta vpisati geslo
            var content = this.Children[0] as Button;
            // Nothing is done for a release that came from the button itself, a disabled button,
            // or a first child that is not a Button.
            if(content!=null && e.Source!=content && content.IsEnabled)
            {
                


                content.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(
                        o =>
                        {
                            //event ne bo prisel da focus do pred mouseUp po zaslonu pobrisce
                            Button button = o as Button;
                            if (button != null)
                            {
                                button.Focus();
                                if (button.IsFocused)
                                {
                                    NativeKeyboard.NativeSendInput(0x20, true);
                                    if (this.mouseDownArg != null)
                                    {
                                        // Source is set to the button before raising, so its
                                        // handlers see the button, not the grid, as the origin.
                                        this.mouseDownArg.Source = content;
                                        button.RaiseEvent(mouseDownArg);
                                    }
                                }

                            }

                            return null;
                        }
                        ), content);

                content.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(
                        o =>
                        {
                            Button button = o as Button;
                            if (button != null)
                            {
                                // This blocks the dispatcher thread for 100 ms, leaving that gap
                                // between the true input and the false one.
                                Thread.Sleep(100);
                                button.Focus();
                                if (button.IsFocused)
                                {
                                    NativeKeyboard.NativeSendInput(0x20, false);
                                }
                            }


                            return null;
                        }
                        ), content);

            }
        }

    }
}
