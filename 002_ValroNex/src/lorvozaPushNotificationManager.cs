/// <summary>
/// Holds no fields or methods beyond an empty public constructor.
/// </summary>
public class lorvozaPushNotificationManager
{
	public lorvozaPushNotificationManager()
	{
	}
}
