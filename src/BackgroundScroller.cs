using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    [SerializeField] private float BackgroundScrollSpeed = 0.5f;

    private Material material;
    private Vector2 Offset;

    // Start is called before the first frame update
    private void Start()
    {

        // Renderer.material hands this renderer its own material instance, so changing the offset
        // leaves the shared asset untouched.
        material = GetComponent<Renderer>().material;
        Offset = new Vector2(0f, -BackgroundScrollSpeed);
    }

    // Update is called once per frame
    private void Update()
    {
        material.mainTextureOffset += Offset * Time.deltaTime;
    }
}
