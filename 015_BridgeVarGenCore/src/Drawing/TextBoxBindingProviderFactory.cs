/*
 * Keeps one binding-provider creator per obstacle type in a static dictionary. Register keeps the
 * first creator for a type and ignores later ones. Create calls the creator anew on each call and
 * returns null for types that were never registered.
 */
using System;
using System.Collections.Generic;
using BridgeVarGen.Core.Models;


namespace BridgeVarGen.Core.Drawing
{
    public static class TextBoxBindingProviderFactory
    {
        private static readonly Dictionary<ObstacleType, Func<ITextBoxBindingProvider>> _providers = new();
        public static void Register(ObstacleType type, Func<ITextBoxBindingProvider> creator)
        {
            if (!_providers.ContainsKey(type))
                _providers[type] = creator;
        }
        public static ITextBoxBindingProvider Create(ObstacleType type)
        => _providers.TryGetValue(type, out var creator) ? creator() : null;
    }
}
