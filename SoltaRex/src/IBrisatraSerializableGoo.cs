namespace SoltaRex
{
    /// <summary>
    /// Goo types that can provide a JSON representation for compute serialization.
    /// </summary>
    public interface IBrisatraSerializableGoo
    {
        /// <summary>
        /// Implementations return JSON text describing the goo's full content.
        /// </summary>
        string ToComputeJson();
    }
}
