// Stand-in for the engine's UI namespace (UnityEngine.UI); the game imports it and uses none of it.
namespace UnityEngine.UI { internal static class Placeholder { } }
