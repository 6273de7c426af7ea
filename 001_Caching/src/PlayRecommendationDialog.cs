/*
 * Fills a song recommendation dialog. The labels come from the recommendation, the cover comes
 * from SongCoverCache by songId, and the difficulty icon comes from difficultySprites. Then Show
 * animates the dialog in.
 */
using UnityEngine;

public class PlayRecommendationDialog : RecommendationDialog
{
    public Recommendation recommendation;
    public int songId;
    public int difficulty;

    public UILabel titleLabel;
    public UILabel messageLabel;
    public UI2DSprite coverRenderer;
    public UI2DSprite difficultyRenderer;
    public Sprite[] difficultySprites;

    public override Recommendation GetRecommendation()
    {
        return recommendation;
    }

    void Start()
    {
        titleLabel.text = recommendation.title.ToString();
        messageLabel.text = string.Format(recommendation.message.ToString());
        SongCoverCache.Request(songId, coverRenderer);

        // difficulty is used directly as an array index, so it must lie within difficultySprites.
        difficultyRenderer.sprite2D = difficultySprites[difficulty];

        Show();
    }
}
