/*
 * One pack in the donate window. id is the store product id that a tap buys; price and title are
 * filled from the store's product data, and bonus_label marks a pack that carries a bonus.
 * DisableItem shows a bought pack dimmed and stops it taking taps.
 */
using UnityEngine;

public class DonateItem : MonoBehaviour
{
	public string id;
	public TextMesh price;
	public TextMesh title;
	public GameObject bonus_label;

	public void DisableItem()
	{
		Collider col = GetComponent<Collider>();
		if (col != null)
			col.enabled = false;

		Renderer ren = GetComponent<Renderer>();
		if (ren != null)
		{
			Color color = ren.material.color;
			color.a = 0.55f;
			ren.material.color = color;
		}
	}
}
