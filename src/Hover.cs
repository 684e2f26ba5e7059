/*
 * Bobs the object vertically around its starting local position on a sine wave, staying within
 * plus or minus magnitude; the random phase offset keeps several hovering objects out of sync.
 */
using UnityEngine;

public class Hover : MonoBehaviour {
	private Transform thisT;
    private Vector3 defaultPos;
    public float magnitude = 1f;
    public float frequency = 6.5f;
    private float offset;

    void Start () {
		thisT=transform;
        defaultPos = thisT.localPosition;
		offset=Random.Range(-frequency, frequency);
    }
    
    void Update () {
        float y = magnitude * Mathf.Sin ( frequency * Time.time + offset);
        thisT.localPosition = defaultPos + new Vector3 (0, y, 0);
    }
}
