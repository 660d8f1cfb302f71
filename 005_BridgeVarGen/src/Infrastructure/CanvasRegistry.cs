/*
 * Maps canvas names to their WPF elements; Register fills the table and Get looks entries up.
 */
using BridgeVarGen.Core.Models;
using System;
using System.Collections.Generic;
using System.Windows;

namespace BridgeVarGen.Infrastructure
{
    public class CanvasRegistry
    {
        private readonly Dictionary<CanvasNames, FrameworkElement> _canvases = new();

        public void Register(CanvasNames name, FrameworkElement canvas)
        {
            // Registering the same name twice replaces the earlier canvas instead of throwing.
            _canvases[name] = canvas;
        }

        public FrameworkElement Get(CanvasNames name)
        {
            // An unregistered name throws a plain Exception that names it.
            if (!_canvases.TryGetValue(name, out var canvas))
                throw new Exception($"Canvas not found: {name}");

            return canvas;
        }
        /// <summary>
        /// A read-only view of the live key set, so later registrations show up in it.
        /// </summary>
        public IReadOnlyCollection<CanvasNames> Keys => _canvases.Keys;
    }
}
