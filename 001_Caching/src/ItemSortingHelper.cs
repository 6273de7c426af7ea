using System.Collections.Generic;

public class ItemSortingHelper
{
    public static List<Item> EvaluateSortedItemitemList(Item.Type type)
    {
        List<Item> shopItems = new List<Item>();

        var playerItems = GlobalVariables.playerItems;

        // Insert Sorting
        // Algorithm : O(n^2)
        // Sort unlocked items first, then by id (any other kind-of more complex sorting should be put here)
        foreach (var kvp in GlobalVariables.items)
        {
            // Visibility rules: -1 is never listed, 0 is listed only when the player has unlocked
            // the item, and any other value is always listed.
            Item itemToInsert = kvp.Value;

            // Skip items that are never listed
            if (itemToInsert.visibility == -1)
                continue;

            // Skip items with different type
            if (itemToInsert.type != type)
                continue;

            PlayerItem itemToInsertPlayerItem = null;
            playerItems.TryGetValue(itemToInsert.id, out itemToInsertPlayerItem);
            if (itemToInsertPlayerItem != null && !itemToInsertPlayerItem.unlocked)
                itemToInsertPlayerItem = null;

            // Skip all invisible and not unlocked items
            if (itemToInsert.visibility == 0 && itemToInsertPlayerItem == null)
                continue;

            bool inserted = false;

            // Loop to check if we have to insert the item before someone else
            for (int i = 0; i < shopItems.Count; i++)
            {
                PlayerItem iPlayerItem = null;
                playerItems.TryGetValue(shopItems[i].id, out iPlayerItem);
                if (iPlayerItem != null && !iPlayerItem.unlocked)
                    iPlayerItem = null;

                int compareResult = CompareItems(itemToInsert.id, itemToInsertPlayerItem, shopItems[i].id, iPlayerItem);
                // The item goes before the first entry it sorts ahead of. Ties go after, so equal
                // keys keep their dictionary order.
                if (compareResult < 0)
                {
                    shopItems.Insert(i, itemToInsert);
                    inserted = true;
                    break;
                }
            }

            // If the item has not be inserted, add it at the end by default (means the item sorts after all others)
            if (!inserted)
                shopItems.Add(itemToInsert);
        }

        return shopItems;
    }

    // Returns a negative value if item1 goes before item2
    // Returns a positive value if item1 goes after item2
    private static int CompareItems(int itemId1, object playerItem1, int itemId2, object playerItem2)
    {
        if (playerItem1 == null && playerItem2 == null)
        {
            return itemId1 - itemId2;
        }
        else if (playerItem1 == null && playerItem2 != null)
        {
            return 1;
        }
        else if (playerItem1 != null && playerItem2 == null)
        {
            return -1;
        }
        else if (playerItem1 != null && playerItem2 != null)
        {
            return itemId1 - itemId2;
        }

        // This line is unreachable, because the four branches above cover every null combination.
        return 1;
    }
}
