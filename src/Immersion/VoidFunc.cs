namespace Immersion
{
    /// <summary>
    /// A callback with no arguments and no result, used for events and deferred calls.
    /// </summary>
    public delegate void VoidFunc();
}
