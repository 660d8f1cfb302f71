/*
 * Returns the WPF element that matches a CanvasNames value.
 */
using BridgeVarGen.Core.Models;
using System.Windows;

namespace BridgeVarGen.Core.Services;

public interface ICanvasProvider
{
    FrameworkElement Get(CanvasNames name);
}
