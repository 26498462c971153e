// cTeam.cs imports this namespace; nothing in the engine is taken from it.
namespace ec2d
{
	internal static class ec2dPlaceholder
	{
	}
}
