/*
 * Declares tagged logging at three levels: info, warning and error.
 */
namespace GartaVel.Core.Interfaces
{
    public interface ILoggerService
    {
        void Info(string tag, string massage);
        void Warn(string tag, string massage);
        void Error(string tag, string massage);
    }
}
