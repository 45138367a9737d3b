/*
 * Delegate type that tests an IClientInfo and returns a bool.
 */
namespace QualaZo.Controller.Model
{
    delegate bool TerminalTypeValid(IClientInfo type);
}
