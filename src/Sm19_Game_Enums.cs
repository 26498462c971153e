namespace Sm19_Game_Enums
{
	// ModalController.9 imports this namespace but uses none of its enums.
	internal enum Placeholder
	{
		None
	}
}
