// Stand-in for outside namespaces that the game's files import and from which nothing is used.
// Each holds an internal marker type: a namespace without types is not seen from another assembly.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.SceneManagement { internal static class NamespaceMarker { } }
namespace Facebook.Unity { internal static class NamespaceMarker { } }
namespace tk2dRuntime.TileMap { internal static class NamespaceMarker { } }
namespace KakaoGame.SDK.Protocol { internal static class NamespaceMarker { } }
