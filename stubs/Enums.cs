// Stand-in for the event models library's enums.
namespace Zalrevel.Events.Models.Enums
{
    public enum LogLevel
    {
        Error
    }

    public enum AppEndCause
    {
        Deselected
    }
}
