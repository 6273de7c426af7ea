/*
 * Fills the message label from the recommendation for a song token hint, then calls Show to
 * animate the dialog in.
 */
using UnityEngine;

public class SongTokenHintRecommendationDialog : RecommendationDialog
{
    public Recommendation recommendation;

    public UILabel messageLabel;

    public override Recommendation GetRecommendation()
    {
        return recommendation;
    }

    void Start()
    {
        messageLabel.text = string.Format(recommendation.message.ToString());

        Show();
    }
}
