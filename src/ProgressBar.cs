using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// A bar whose "Image" child grows to targetAmount / maxAmount of the bar's width, moving there
	/// over about half a second.
	/// </summary>
	public class ProgressBar : MonoBehaviour
	{
		public const float FILL_SPEED = 2f;

		public float maxAmount = 100f;
		public float targetAmount;

		private float currentFraction;

		void Update()
		{
			float target = maxAmount > 0f ? Mathf.Clamp01(targetAmount / maxAmount) : 0f;
			currentFraction = Mathf.MoveTowards(currentFraction, target, FILL_SPEED * Time.deltaTime);

			RectTransform bar = GetComponent<RectTransform>();
			RectTransform fill = transform.Find("Image").GetComponent<RectTransform>();
			fill.sizeDelta = new Vector2(bar.rect.width * currentFraction, fill.sizeDelta.y);
		}
	}
}
