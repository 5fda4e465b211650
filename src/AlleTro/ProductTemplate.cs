namespace AlleTro
{
	/// <summary>
	/// A store product, whatever the store that describes it.
	/// </summary>
	public class ProductTemplate
	{
		public string Id;
		public string LocalizedPrice;

		public static ProductTemplate Cast(GoogleProductTemplate template)
		{
			if (template == null)
			{
				return null;
			}

			ProductTemplate product = new ProductTemplate();
			product.Id = template.SKU;
			product.LocalizedPrice = template.LocalizedPrice;
			return product;
		}
	}
}
