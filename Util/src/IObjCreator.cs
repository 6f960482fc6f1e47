namespace Util
{
    /// <summary>
    /// to be implemented by client
    /// </summary>
    public interface IObjCreator
    {
        /// <summary>
        /// Returns a new BaseObj built by the implementing class.
        /// </summary>
        BaseObj CreateNew();
    }
    /// <summary>
    /// to be implemented by client
    /// </summary>
    public interface IObjCreatorEx
    {
        /// <summary>
        /// Like IObjCreator but returns any object type.
        /// </summary>
        object CreateNew();
    }

}
