/*
 * Looks up provider metadata from a provider name string.
 */
namespace Core.Layers.DataProviders.Controls
{
    interface IProviderMetadataFactory
    {
        ProviderMetadata GetMetadata(string provider);
    }
}
