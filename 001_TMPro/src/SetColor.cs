/*
 * Every frame, writes color into the "_TintColor" property of this renderer's own material
 * instance.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SetColor : MonoBehaviour
{
    public Color color;
    private Renderer renderer;

    void Awake()
	{
		renderer = GetComponent<Renderer>();
	}

    void Update()
    {
        renderer.material.SetColor("_TintColor", color);
    }
}
