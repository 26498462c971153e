using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The finances screen. ChangeBudgets is its budget split, shared with the budget modal.
	/// </summary>
	public class FinanceScreen : MonoBehaviour
	{
		private static readonly Color ShortColour = Color.red;
		private static readonly Color EnoughColour = Color.white;

		/// <summary>
		/// Splits the combined wage and transfer budget by the slider (the wage share, 0 to 1), stores
		/// the split on the managed club and shows both budgets. The wage budget is yearly and shown
		/// red when it does not cover the weekly wage bill; the transfer budget is shown red when it
		/// does not cover the upfront cost.
		/// </summary>
		public static void ChangeBudgets(Slider slider, GameObject panel, double baseWageBudget, double baseTransferBudget, double playerWages, double upfrontCost)
		{
			double total = baseWageBudget + baseTransferBudget;
			double wageBudget = total * slider.value;
			double transferBudget = total - wageBudget;

			ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
			managedClub.WageBudget = wageBudget;
			managedClub.TransferBudget = transferBudget;
			managedClub.BudgetSplit = slider.value;

			Text wageText = panel.transform.Find("WageBudget/CurrentValue").GetComponent<Text>();
			wageText.text = Helpers.GetValueText(wageBudget, true);
			wageText.color = wageBudget / 52d < playerWages ? ShortColour : EnoughColour;

			Text transferText = panel.transform.Find("TransferBudget/CurrentValue").GetComponent<Text>();
			transferText.text = Helpers.GetValueText(transferBudget, true);
			transferText.color = transferBudget < upfrontCost ? ShortColour : EnoughColour;
		}
	}
}
