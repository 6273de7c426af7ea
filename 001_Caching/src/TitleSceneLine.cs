/*
 * Destroys its GameObject once it moves left past x = -500.
 */
using UnityEngine;
public class TitleSceneLine : MonoBehaviour
{
    private void Update()
    {
        Vector3 pos = transform.position;
        if(pos.x < -500)
            Destroy(gameObject);
    }
}
