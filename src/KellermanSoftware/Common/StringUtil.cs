namespace KellermanSoftware.Common
{
    /// <summary>
    /// String helpers
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// True for null or an empty string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
