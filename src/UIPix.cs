/*
 * Keeps four BaseFill bars in step with the hungry, heart, energy and happy values in BlackBoard's
 * saveData.dataPix. Start fills each bar from the save once, and while the object is enabled each
 * bar's Set listens to the matching BlackBoard change event.
 */
using UnityEngine;

/// <summary>
/// The stat bars of the Game scene, kept in step with the save.
/// </summary>
public class UIPix : MonoBehaviour
{
    public BaseFill hungry;
    public BaseFill heart;
    public BaseFill energy;
    public BaseFill happy;

    private void Start()
    {
        hungry.Set(BlackBoard.Instance.saveData.dataPix.hungry);
        heart.Set(BlackBoard.Instance.saveData.dataPix.heart);
        energy.Set(BlackBoard.Instance.saveData.dataPix.energy);
        happy.Set(BlackBoard.Instance.saveData.dataPix.happy);
    }

    private void OnEnable()
    {
        BlackBoard.Instance.onHungryChanged += hungry.Set;
        BlackBoard.Instance.onHeartChanged += heart.Set;
        BlackBoard.Instance.onEnergyChanged += energy.Set;
        BlackBoard.Instance.onHappyChanged += happy.Set;
    }

    /// <summary>
    /// Removes exactly the handlers that OnEnable added, so a disabled bar stops receiving updates
    /// from the shared BlackBoard.
    /// </summary>
    private void OnDisable()
    {
        BlackBoard.Instance.onHungryChanged -= hungry.Set;
        BlackBoard.Instance.onHeartChanged -= heart.Set;
        BlackBoard.Instance.onEnergyChanged -= energy.Set;
        BlackBoard.Instance.onHappyChanged -= happy.Set;
    }
}
