/*
 * IAcc adds a number and a password to the base service, and ILock adds only a password.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Services {
    public interface IAcc : IBaseService {
        string Number { get; }
        string Password { get; }
    }

    public interface ILock : IBaseService {
        string Password { get; }
    }
}
