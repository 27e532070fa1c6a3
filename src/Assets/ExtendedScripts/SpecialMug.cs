// The mugging (EVENT_124/125): the favor's flow; GameManager.MugAppear reads the choice it records
public class SpecialMug : SpecialFavor
{
}
