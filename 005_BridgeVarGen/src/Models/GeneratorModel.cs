/*
 * Groups the five parts of one project. The constructor creates a default instance of each, so
 * none is null on a new model, and ProjectSaveService.Load replaces four of them with file data in
 * JSON mode.
 */
namespace BridgeVarGen.Models
{
    public class GeneratorModel
    {
        public InitialData initialData { get; set; }
        public Obstacles obstacles { get; set; }
        public TopViewMap topViewMap { get; set; }
        public Levels levels { get; set; }
        public BridgeResults bridgesResults { get; set; }

        public GeneratorModel()
        {
            initialData = new();
            obstacles = new();
            topViewMap = new();
            levels = new();
            bridgesResults = new();
        }
    }
}
