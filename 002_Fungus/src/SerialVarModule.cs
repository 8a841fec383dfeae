public class SerialVarModule : Module
{
}
