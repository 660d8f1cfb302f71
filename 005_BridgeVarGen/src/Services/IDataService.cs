namespace BridgeVarGen.Services
{
    /// <summary>
    /// Defines the contract for handling the serialization and persistence of data.
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Deserializes a domain model from a file.
        /// </summary>
        T Load<T>(string filePath) where T : class;

        /// <summary>
        /// Serializes a domain model and writes it to a file.
        /// </summary>
        void Save<T>(string filePath, T model) where T : class;
    }
}
