// Stand-in of the plug-ins' namespaces that the app's files import and use nothing from:
// UnityEditor (the editor), P31 and P31RestKit (Prime31), Zenronex.
namespace UnityEditor { internal static class Namespace { } }
namespace P31 { internal static class Namespace { } }
namespace P31RestKit { internal static class Namespace { } }
namespace Zenronex { internal static class Namespace { } }
