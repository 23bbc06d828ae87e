// Base of the story event holders.
public class StoryEventBase
{
}
