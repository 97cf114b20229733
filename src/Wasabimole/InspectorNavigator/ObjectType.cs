/*
 * Kinds of object the inspector navigator can record, from assets and scene instances to project
 * settings.
 */
namespace Wasabimole.InspectorNavigator
{
    [System.Serializable]
    public enum ObjectType
    {
        None,
        Asset,
        Instance,
        Folder,
        Scene,
        ProjectSettings,
        TextAssets,
        InspectorBreadcrumbs,
        AssetStoreAssetInspector,
    }    
}
