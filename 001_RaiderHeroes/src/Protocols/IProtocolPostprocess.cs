/*
 * Declares a single method, OnToObject, that every implementing type must supply.
 */
namespace Protocols
{
    public interface IProtocolPostprocess
    {
        void OnToObject();
    }
}
