using UnityEngine;

public class TutorialSceneHandManager : MonoBehaviour
{
    public GameObject prefab;



    // 리퀘스트 포 핸드 숏
    public TutorialSceneHand RequestForHandShort(Vector3 position)
    {
        GameObject _gameObj = Instantiate(prefab, position, Quaternion.identity) as GameObject;     // 게임오브젝트를 포지션에 쿼터니언x값에 프리팹을 인스턴스화

        Transform handTransform = _gameObj.transform;   // 게임오브젝트의 트랜스폼

        // Parenting after Instantiate keeps world position, so localPosition is set again below to
        // place the hand relative to the ring.
        handTransform.parent = GameSceneRing.instance.transform;    // 핸드 트랜스폼의 부모 트랜스폼을 게임씬 링의 트랜스폼으로 초기화

        handTransform.localPosition = position;     // 핸드 트랜스폼의 로컬 포지션을 포지션으로 초기화
        handTransform.localScale = Vector3.one;     // 핸드 트랜스폼의 로컬 스케일을 Vector3.one으로 초기화

        TutorialSceneHand _tutorialSceneHand = _gameObj.GetComponent<TutorialSceneHand>();      // 튜토리얼 씬 핸드 = 게임오브젝트의 컴포넌트 튜토리얼 씬 핸드;

        _tutorialSceneHand.pressing = true;     // 튜토리얼씬 핸드의 pressing 을 true로 초기화

        return _tutorialSceneHand;      // 튜토리얼씬 핸드를 리턴
    }

    // 리퀘스트 포 핸드 롱
    public TutorialSceneHand RequestForHandLong(Vector3 position, float lifeSpan)
    {
        GameObject _gameObj = Instantiate(prefab, position, Quaternion.identity) as GameObject;     // 게임오브젝트를 포지션에 쿼터니언x값에 프리팹을 인스턴스화

        Transform handTransform = _gameObj.transform;   // 게임오브젝트의 트랜스폼

        handTransform.parent = GameSceneRing.instance.transform;        // 핸드 트랜스폼의 부모 트랜스폼을 게임씬 링의 트랜스폼으로 초기화

        handTransform.localPosition = position;     // 핸드 트랜스폼의 로컬 포지션을 포지션으로 초기화
        handTransform.localScale = Vector3.one;     // 핸드 트랜스폼의 로컬 스케일을 Vector3.one으로 초기화

        TutorialSceneHand _tutorialSceneHand = _gameObj.GetComponent<TutorialSceneHand>();      // 튜토리얼 씬 핸드 = 게임오브젝트의 컴포넌트 튜토리얼 씬 핸드;

        _tutorialSceneHand.pressing = true;     // 튜토리얼씬 핸드의 pressing 을 true로 초기화
        _tutorialSceneHand.lifeSpan = lifeSpan;     // 튜토리얼씬 핸드의 lifeSpan(수명)을 lifeSpan으로 초기화

        return _tutorialSceneHand;      // 튜토리얼씬 핸드를 리턴
    }

    // 리퀘스트 포 핸드 스탠드 바이
    public TutorialSceneHand RequestForHandStandBy(Vector3 position, float lifeSpan)
    {
        GameObject _gameObj = Instantiate(prefab, position, Quaternion.identity) as GameObject;     // 게임오브젝트를 포지션에 쿼터니언x값에 프리팹을 인스턴스화

        Transform handTransform = _gameObj.transform;   // 게임오브젝트의 트랜스폼

        handTransform.parent = GameSceneRing.instance.transform;        // 핸드 트랜스폼의 부모 트랜스폼을 게임씬 링의 트랜스폼으로 초기화

        handTransform.localPosition = position;     // 핸드 트랜스폼의 로컬 포지션을 포지션으로 초기화
        handTransform.localScale = Vector3.one;     // 핸드 트랜스폼의 로컬 스케일을 Vector3.one으로 초기화

        TutorialSceneHand _tutorialSceneHand = _gameObj.GetComponent<TutorialSceneHand>();      // 튜토리얼 씬 핸드 = 게임오브젝트의 컴포넌트 튜토리얼 씬 핸드;

        Color _color = _tutorialSceneHand.renderer.color;       // 튜토리얼씬 핸드의 렌더러 컬러
        _color.a = 0f;      // 컬러의 알파값 초기화
        _tutorialSceneHand.renderer.color = _color;     // 튜토리얼씬 핸드의 렌더러 컬러를 컬러로 초기화

        _tutorialSceneHand.pressing = true;     // 튜토리얼 씬 핸드의 pressing 을 true로 초기화

        _tutorialSceneHand.enabled = false;     // 튜토리얼씬 핸드의 활성화 체크 x

        _tutorialSceneHand.lifeSpan = lifeSpan;     // 튜토리얼씬 핸드의 lifeSpan(수명)을 lifeSpan으로 초기화

        return _tutorialSceneHand;      // 튜토리얼씬 핸드를 리턴
    }
}
