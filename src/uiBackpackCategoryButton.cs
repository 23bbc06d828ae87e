using UnityEngine;
using UnityEngine.UI;

// A backpack category tab; it is named after its uiPlayerInventory.BackpackCatagory.
public class uiBackpackCategoryButton : MonoBehaviour
{
	public Image m_Image;

	public void SetHighlight(Color _color)
	{
		m_Image.color = _color;
	}
}
