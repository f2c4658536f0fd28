/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace MediaManager
{
    class MediaElementEx
    {
        public MediaElementEx()
        { }
    }
}
