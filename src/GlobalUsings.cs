// Unity 5 (the served package) holds the container under the namespace Unity; the code imports
// Microsoft.Practices.Unity, the container's older name, so that name stays as an empty namespace.
global using Unity;
global using Unity.Lifetime;
global using Unity.Resolution;

namespace Microsoft.Practices.Unity
{
}
