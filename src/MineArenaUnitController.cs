using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

/// <summary>
/// Описывает логику юнита, которая определяется HexArenaCreator - MINE;
/// наследуется от BaseArenaUnitController
/// </summary>
public class MineArenaUnitController : BaseArenaUnitController
{
    [Header("Effect")]

    [SerializeField]
    private GameObject blinkEffectGameObject; //Уже созданная партикл система в сцене; должна быть выключена

    [Header("Damage")]

    [SerializeField]
    private float damageRadius;
    [SerializeField]
    private float heroDamage;
    [SerializeField]
    private float zombieDamage;

    /// <summary>
    /// Метод подготовки юнита к запуску
    /// </summary>
    /// <param name="hpMultiplier">Множитель количества хп юнита. Не зависит от modifier в HexArenaCreator</param>
    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        // The mine only marks used area and adds no obstacles, so units can walk over it.
        AddUsedArea();

        var clip = FallingAudioClip;
        if (clip)
        {
            audioSource.Stop();
            audioSource.PlayOneShot(clip);
            // PlayScheduled takes an absolute DSP time, not a delay, so clip.length here is
            // measured from the start of the audio clock.
            audioSource.PlayScheduled(clip.length);
        }

        blinkEffectGameObject.SetActive(true);


        sequence = DOTween.Sequence();
        sequence.AppendInterval(Duration);

        sequence.AppendCallback(() => 
        {
            blinkEffectGameObject.SetActive(false);

            // Kill runs before the damage is dealt, so the mine is already removed when the blast
            // is applied.
            Kill();


            Vector2 pos = MathTools.XZ(transform.localPosition);

            // Zombies and heroes are damaged separately so each group can take its own amount
            // within the same radius.
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllZombies, pos, damageRadius, zombieDamage, 0.0f, 0.0f);
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.Heroes, pos, damageRadius, heroDamage, 0.0f, 0.0f);
        });
    }
}
