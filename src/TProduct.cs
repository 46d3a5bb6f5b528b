/// <summary>
/// One product row from the product endpoint; every value, price included, arrives as a string.
/// </summary>
public class TProduct
{
	public string product_id;
	public string identity_product;
	public string price;
	public string entry_date;
	public string visible;
}
