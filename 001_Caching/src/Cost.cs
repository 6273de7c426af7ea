/*
 * Holds a price split over four currencies and names the one in use; the three-argument
 * constructor leaves collectible at zero.
 */
using UnityEngine;

// An object representing how much it costs to buy something in the game.
public struct Cost
{
    public int coin;
    public int diamond;
    public int songToken;
    public int collectible;
    
    public Cost(int coin, int diamond, int songToken) {
        this.diamond = diamond;
        this.songToken = songToken;
        this.coin = coin;
        this.collectible = 0;
    }

    /// <summary>
    /// Checks coin, diamond, songToken, then collectible, so Cost(0, 50, 3) gives "Diamond"; all
    /// zero gives "Nothing".
    /// </summary>
    public string GetOnlyCurrencyName()
    {
        if (coin != 0)
            return "Coin";
        else if (diamond != 0)
            return "Diamond";
        else if (songToken != 0)
            return "Song token";
        else if (collectible != 0)
            return "Collectible";
        else
            return "Nothing";
    }
}
