using UnityEngine;

// A battle a critter starts in the level: the engage prompt GUIManager opens by ID while
// critters chase the player, with the template the engage manager shows its timer and the
// chasers' count on; and the effects of the battle's transition on the effect camera: the freeze
// of the last frame, the texture flash over it and the radial blur the arena fades in through.
public static partial class GameScene
{
    static void WireEngage(GameObject root)
    {
        var prompt = Prefab<GUIWindow>("EngagePrompt");
        prompt.gameObject.AddComponent<GUITemplate>();
        root.GetComponentInChildren<GUIManager>(true).menus.Add(new MenuSettings { ID = MenuID.EngagePrompt, prefab = prompt });

        var effects = root.GetComponentInChildren<CameraEffectsManager>(true);
        var freeze = Child<CameraEffectFreeze>(effects.EffectCamera, "Freeze");
        Set(freeze, "tintScreen", freeze.gameObject.AddComponent<TintScreen>());
        Set(effects, "m_freeze", freeze);
        var flash = Child<CameraEffectTextureFlash>(effects.EffectCamera, "TextureFlash");
        Set(flash, "tintScreen", flash.gameObject.AddComponent<TintScreen>());
        Set(flash, "m_flashMat", new Material(Shader.Find("Standard")) { name = "TextureFlash" });
        Set(effects, "m_textureFlash", flash);
        var blur = Child<CameraEffectRadialBlur>(effects.EffectCamera, "RadialBlur");
        blur.blur = blur.gameObject.AddComponent<CC_RadialBlur>();
        Set(effects, "radialBlur", blur);
    }
}
