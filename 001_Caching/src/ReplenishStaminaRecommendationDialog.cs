/*
 * Asks the player to replenish stamina. The message is formatted with the configured replenish
 * price as argument 0 and the player's coins as argument 1.
 */
using UnityEngine;

public class ReplenishStaminaRecommendationDialog : RecommendationDialog
{
    public Recommendation recommendation;

    public UILabel titleLabel;
    public UILabel messageLabel;

    public override Recommendation GetRecommendation()
    {
        return recommendation;
    }

    void Start()
    {
        // Localized default texts are used when no recommendation is set or it does not override
        // them. Otherwise its title and message are used with the same format arguments.
        if(recommendation == null)
        {
            titleLabel.text = Localization.Get("need_stamina_title");
            messageLabel.text = string.Format(Localization.Get("need_stamina_message"), GlobalVariables.config.replenishStaminaPrice, GlobalVariables.player.coin);
        }
        else
        {
            if(recommendation.overrideDefaultTexts)
            {
                titleLabel.text = recommendation.title.ToString();
                messageLabel.text = string.Format(recommendation.message.ToString(), GlobalVariables.config.replenishStaminaPrice, GlobalVariables.player.coin);
            }
            else
            {
                titleLabel.text = Localization.Get("need_stamina_title");
                messageLabel.text = string.Format(Localization.Get("need_stamina_message"), GlobalVariables.config.replenishStaminaPrice, GlobalVariables.player.coin);
            }
        }

        Show();
    }
}
