/// <summary>
/// A recipe paired with how many times it can be crafted from the materials at hand.
/// </summary>
public class CraftingQuantity
{
	public CraftingRecipe recipe;
	public int quantity;
}
