namespace ObneNex.Interfaces
{
    /// <summary>
    /// The modules of the program, as one service of the program's kernel.
    /// </summary>
    public interface IModulesManager
    {
    }
}
