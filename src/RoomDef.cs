public class RoomDef
{
	public abstract class Base
	{
	}

	public class RoomsSoFar
	{
	}
}
