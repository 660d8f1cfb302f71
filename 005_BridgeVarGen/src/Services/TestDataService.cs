/*
 * Supplies in-memory sample data without any file access: Save does nothing, and Load ignores the
 * path and, when T is GeneratorModel, returns a new model assembled from each part's test data.
 */
using BridgeVarGen.Models;

namespace BridgeVarGen.Services
{
    public class TestDataService : IDataService
    {
        public void Save<T>(string filePath, T model) where T : class
        {
            // nic nie robimy – bez I/O
        }

        public T? Load<T>(string filePath) where T : class
        {
            if (typeof(T) == typeof(GeneratorModel))
            {
                var model = new GeneratorModel
                {
                    initialData = InitialData.CreateTestData(),
                    obstacles = Models.Obstacles.CreateTestData(),
                    topViewMap = new TopViewMap(),
                    levels = Levels.CreateTestData(),
                    bridgesResults = new BridgeResults()
                };

                return model as T;
            }

            // For any other T the result is null.
            return default;
        }
    }
}
