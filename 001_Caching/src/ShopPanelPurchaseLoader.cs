/*
 * Declares a class with no fields, methods or base type.
 */
using SimpleJSON;

public class ShopPanelPurchaseLoader
{
}
