// Stand-in for the EasyMobile plugin's namespace, which ClearDrawing and MiniItemController name in using lines and use nothing from.
namespace EasyMobile
{
}
