namespace GallaTor.Net.Http
{
    /// <summary>
    /// An API response that returns specific data.
    /// </summary>
    /// <typeparam name="T">The type of data returned.</typeparam>
    public interface IApiResponse<T> : IApiResponse
        where T : class
    {
        /// <summary>
        /// Gets the data returned by the API request.
        /// </summary>
        new T Data { get; }
    }
}
