// A visitor with dialogue and a choice: the favor's flow, with the event's own keys and choices
public class SpecialYoutuber : SpecialFavor
{
}
