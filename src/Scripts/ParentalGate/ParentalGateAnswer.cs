/// <summary>
/// Кнопка ответа Parental Gate: нажатие отвечает воротам своим значением.
/// </summary>
public class ParentalGateAnswer : ButtonWidget
{
    public int value;

    protected override void DoTouch()
    {
        // The answer goes to the nearest ParentalGate among this object's parents, so the button
        // has to sit under one.
        GetComponentInParent<ParentalGate>().Answer(value);
    }
}
