/*
 * Triggers destruction of the environment and exposes a promise tied to that destruction.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface IDestructableEnviroment 
{
    void DestroyEnviroment();

    IPromise EnviromentDestroyedPromise { get; }
}
