/// <summary>
/// Loading indicator shown over the other screens while a request is in flight.
/// </summary>
public class UIIndicator : UIBase
{
}
