// Stand-in for the ralvalio.ARSDK library's namespace, which ParticelResize, MiniItemController and MiniPackSelect name in using lines and use nothing from.
namespace ralvalio.ARSDK
{
}
