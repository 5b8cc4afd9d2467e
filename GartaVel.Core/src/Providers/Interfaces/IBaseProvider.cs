namespace GartaVel.Core.Providers.Interfaces
{
    /// <summary>
    /// Marks the providers built on BaseProvider.
    /// </summary>
    public interface IBaseProvider
    {
    }
}
