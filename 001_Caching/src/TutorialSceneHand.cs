using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animated tutorial hand: follows a timed path until lifeSpan, then fades out. Each path entry
/// holds x,y as local position and z as the time in seconds when that point is reached; z values
/// should increase along the list.
/// </summary>
public class TutorialSceneHand : MonoBehaviour
{
    public float lifeSpan;      // 수명
    public float timeElapsed;   // 경과 시간
    public bool pressing;

    public SpriteRenderer renderer;     // 스프라이트렌더러
    public Sprite[] sprites;

    Color color;    // 컬러
    public List<Vector3> path;      // 스프라이트 이동 경로
    public int iterationIndex;      // 경로의 인덱스
    public Vector3 position;

    void Start()
    {
        color = renderer.color;     // 컬러 초기화
        position = transform.localPosition;     // 포지션 초기화
    }

    // 업데이트
    void Update()
    {
        // 경과 시간이 수명보다 작을 경우
        if (timeElapsed < lifeSpan)
        {
            timeElapsed += Time.deltaTime;      // 경과 시간을 초당 업데이트

            // 경과 시간이 수명 이상일 경우
            if (timeElapsed >= lifeSpan)
            {
                timeElapsed = lifeSpan;     // 경과시간을 수명으로 초기화
            }

            // path에 값이 있고 반복 인덱스가 패스 개수보다 작을때
            if (path != null && iterationIndex < path.Count)
            {
                Vector3 a = path[iterationIndex];       // a = 반복 인덱스 번째의 벡터3값(포지션, z값)
                bool moving = true;

                // 경과 시간이 a의 z값보다 클 경우
                if (a.z < timeElapsed)
                {
                    iterationIndex++;       // 반복인덱스 증가

                    if (iterationIndex < path.Count)
                    {
                        a = path[iterationIndex];       // a = 다음 반복 인덱스 번째의 벡터3값
                    }
                    else
                    {
                        moving = false;
                    }
                }

                if (moving && iterationIndex > 0)
                {
                    // Until the first point's time has passed there is no previous point, so the
                    // hand stays where it is.
                    Vector3 b = path[iterationIndex - 1];       // b = 반복인덱스 -1 번째의 벡터3값(포지션, z값)
                    // Fraction between the two points, e.g. b.z=1, a.z=3, elapsed 2 gives f=0.5.
                    // Equal z values divide by zero.
                    float f = (timeElapsed - b.z) / (a.z - b.z);    // 경과시간 - b의 z값 / a의 z값 - b의 z값

                    position.x = Mathf.Lerp(b.x, a.x, f);       // 포지션의 x값을 b,a의 x값을 f만큼 선형보간 계산
                    position.y = Mathf.Lerp(b.y, a.y, f);       // 포지션의 y값을 b,a의 y값을 f만큼 선형보간 계산

                    transform.localPosition = position;     // 포지션 초기화
                }
            }

            color.a = 1f;       // 알파색을 초기화
        }
        else
        {
            pressing = false;

            // Fades from alpha 1 to 0 in half a second; alpha keeps going negative and the object
            // is never destroyed here.
            color.a -= Time.deltaTime * 2f;     // 알파값을 경과시간 * 2만큼 감소
        }

        renderer.color = color;     // 렌더러의 색을 color로 초기화

        if (pressing)
        {
            renderer.sprite = sprites[1];
        }
        else
        {
            renderer.sprite = sprites[0];
        }
    }
}
