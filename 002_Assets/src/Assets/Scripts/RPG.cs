/*
 * An RPG whose cap and glider parts, three named children of the weapon node, animate open or
 * closed. FlapOut plays each part's clip forward from its start, and FlapIn plays it backward from
 * its end. FlapOutLater is a coroutine that opens the parts after 1.2 s. Showing or hiding toggles
 * all the renderers and then opens the parts.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class RPG : Weapon
{
    private string[] nodeNames = { "RPGCapBack", "RPGCapFront", "RPGGliders" };

    public RPG(WeaponDefinition weaponDef, ModelWeaponDescriptor modelDesc, WeaponUserData weaponUserData)
        : base(weaponDef, modelDesc, weaponUserData)
    {
    }

    public override void SetShowWeapon(bool toggle)
    {
        weaponNode.renderer.enabled = toggle;
        weaponNode.animation.Play();

        foreach(var nodeName in nodeNames)
        {
            var node = weaponNode.Find(nodeName);
            // Every name in nodeNames must exist as a child of weaponNode, since the result of
            // Find is used directly.
            node.renderer.enabled = toggle;
            if(toggle)
            {
                var anim = node.animation;
                anim.wrapMode = WrapMode.Once;
                anim.Play();
            }
        }
        FlapOut();
    }

    public void FlapOut()
    {
        foreach(var nodeName in nodeNames)
        {
            var node = weaponNode.Find(nodeName);
            var anim = node.animation;
            var state = anim[anim.clip.name];
            state.speed = 1.0f;
            state.time = 0.0f;
            anim.wrapMode = WrapMode.Once;
            anim.Play();
        }
    }

    public IEnumerator FlapOutLater()
    {
        yield return new WaitForSeconds(1.2f);
        FlapOut();
    }

    public void FlapIn()
    {
        foreach(var nodeName in nodeNames)
        {
            var node = weaponNode.Find(nodeName);
            var anim = node.animation;
            var state = anim[anim.clip.name];
            // The same clip closes the parts by starting at its end and playing at speed -1.
            state.time = anim.clip.length;
            state.speed = -1.0f;
            anim.wrapMode = WrapMode.Once;
            anim.Play();
        }
    }
}
