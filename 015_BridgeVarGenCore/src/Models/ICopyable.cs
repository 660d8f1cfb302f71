/*
 * Declares one method, CopyToOriginal, that takes a target of type T.
 */
namespace BridgeVarGen.Core.Models
{
    public interface ICopyable<T>
    {
        void CopyToOriginal(T target);
    }
}
