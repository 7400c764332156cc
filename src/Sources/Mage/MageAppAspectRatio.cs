/// <summary>
/// Соотношение сторон экрана.
/// </summary>
public enum MageAppAspectRatio
{
    Aspect5by4 = 0,
    Aspect4by3 = 1,
    Aspect3by2 = 2,
    Aspect16by10 = 3,
    Aspect16by9 = 4,
    AspectOthers = 5,
    Aspect19by9 = 6
}
