/*
 * Implements ICanvasProvider by forwarding each lookup to a shared CanvasRegistry, so it sees
 * canvases registered after it was built and throws just as the registry does for unknown names.
 */
using BridgeVarGen.Core.Models;
using BridgeVarGen.Core.Services;
using System.Windows;

namespace BridgeVarGen.Infrastructure
{
    public class CanvasProvider : ICanvasProvider
    {
        private readonly CanvasRegistry _registry;

        public CanvasProvider(CanvasRegistry registry)
        {
            _registry = registry;
        }

        public FrameworkElement Get(CanvasNames name)
            => _registry.Get(name);
    }
}
