// Stand-in for the Google Analytics hit builders, which can't be had here: each builder only
// keeps its fields and custom dimensions, for GoogleAnalyticsV3 to print and keep.
using System.Collections.Generic;
using System.Reflection;
using System.Text;

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
    public readonly Dictionary<int, string> CustomDimensions = new Dictionary<int, string>();

    public T SetCustomDimension(int index, string value)
    {
        CustomDimensions[index] = value;
        return (T)this;
    }

    // Kind, fields, then custom dimensions, e.g. "EventHitBuilder EventCategory=Ads ... cd1=...".
    public override string ToString()
    {
        StringBuilder text = new StringBuilder(GetType().Name);
        foreach (FieldInfo field in GetType().GetFields())
        {
            if (field.Name != "CustomDimensions")
            {
                text.Append(" " + field.Name + "=" + field.GetValue(this));
            }
        }
        foreach (KeyValuePair<int, string> dimension in CustomDimensions)
        {
            text.Append(" cd" + dimension.Key + "=" + dimension.Value);
        }
        return text.ToString();
    }
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    public string EventCategory;
    public string EventAction;
    public string EventLabel;
    public long EventValue;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        EventCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        EventAction = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        EventLabel = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        EventValue = eventValue;
        return this;
    }
}

public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    public string ScreenName;

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        ScreenName = screenName;
        return this;
    }
}

public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
    public string TransactionID;
    public string Affiliation;
    public double Revenue;
    public string CurrencyCode;
    public double Shipping;
    public double Tax;

    public TransactionHitBuilder SetTransactionID(string transactionID)
    {
        TransactionID = transactionID;
        return this;
    }

    public string GetTransactionID()
    {
        return TransactionID;
    }

    public TransactionHitBuilder SetAffiliation(string affiliation)
    {
        Affiliation = affiliation;
        return this;
    }

    public TransactionHitBuilder SetRevenue(double revenue)
    {
        Revenue = revenue;
        return this;
    }

    public TransactionHitBuilder SetCurrencyCode(string currencyCode)
    {
        CurrencyCode = currencyCode;
        return this;
    }

    public TransactionHitBuilder SetShipping(double shipping)
    {
        Shipping = shipping;
        return this;
    }

    public TransactionHitBuilder SetTax(double tax)
    {
        Tax = tax;
        return this;
    }
}

public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
    public string TransactionID;
    public string SKU;
    public string Name;
    public double Price;
    public long Quantity;
    public string CurrencyCode;

    public ItemHitBuilder SetTransactionID(string transactionID)
    {
        TransactionID = transactionID;
        return this;
    }

    public ItemHitBuilder SetSKU(string sku)
    {
        SKU = sku;
        return this;
    }

    public ItemHitBuilder SetName(string name)
    {
        Name = name;
        return this;
    }

    public ItemHitBuilder SetPrice(double price)
    {
        Price = price;
        return this;
    }

    public ItemHitBuilder SetQuantity(long quantity)
    {
        Quantity = quantity;
        return this;
    }

    public ItemHitBuilder SetCurrencyCode(string currencyCode)
    {
        CurrencyCode = currencyCode;
        return this;
    }
}
