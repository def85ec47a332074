// Stand-in for Prime31's Prime31.ZestCore namespace, which the game imports but does not use.
namespace Prime31.ZestCore
{
}
