namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Graphics helpers shared by the post-processing code.
    /// </summary>
    public static class GraphicsUtils
    {
        /// <summary>
        /// Destroys the object through the engine; does nothing for null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
    }
}
