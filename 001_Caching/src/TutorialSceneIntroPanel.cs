using UnityEngine;

/// <summary>
/// Tutorial intro panel; each method swaps the label text for one note type.
/// </summary>
public class TutorialSceneIntroPanel : MonoBehaviour
{
    public UILabel label;

    public UI2DSprite mascotSprite;
    public Sprite mascot1;
    public Sprite mascot2;

    // 튜토리얼씬 소개 보이기
    public void ShowTutorialIntro()
    {
        string description = Localization.Get("tutLabel_playing_description1");     // 디스크립션 = 로컬라이징.겟(키)   (겟 : 현재 Language에서 key에 해당하는 Value값을 반환)
        // The bold marker is stripped rather than rendered, so the label shows plain text.
        label.text = description.Replace("[$BOLD]", "");    // 텍스트 = 디스크립션에서 볼드 태그를 제거한 값
    }

    // 탭 소개창 보이기
    public void ShowTapNoteIntro()
    {
        string description = Localization.Get("tutorial_popup_playing_description_2");      // 디스크립션 = 로컬라이징.겟(키)
        label.text = description.Replace("[$BOLD]", "");    // 텍스트 = 디스크립션에서 볼드 태그를 제거한 값
    }

    // 롱 소개창 보이기
    public void ShowLongNoteIntro()
    {
        string _description = Localization.Get("tutorial_popup_playing_description_3");       // 디스크립션 = 로컬라이징.겟(키)
        label.text = _description.Replace("[$BOLD]", "");     // 텍스트 = 디스크립션에서 볼드 태그를 제거한 값

        // Long-note intro switches to mascot2; path-note intro switches back to mascot1. Tap and
        // general intros leave the current picture.
        mascotSprite.sprite2D = mascot2;        // 마스코트 스프라이트 = 마스코트2
    }

    // 패스 소개창 보이기
    public void ShowPathNoteIntro()
    {
        string _description = Localization.Get("tutorial_popup_playing_description_4");       // 디스크립션 = 로컬라이징.겟(키)
        label.text = _description.Replace("[$BOLD]", "");       // 텍스트 = 디스크립션에서 볼드 태그를 제거한 값

        mascotSprite.sprite2D = mascot1;        // 마스코트 스프라이트 = 마스코트1
    }
}
