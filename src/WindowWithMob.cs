/*
 * A window that shows a model of the entity in mobEntityData under mobParent, keeping one cached
 * instance per name. ShowMob activates the parent and reuses a cached instance with a matching
 * name; otherwise it instantiates the prefab, disables its gameplay components and moves it to
 * layer 5. One instance is active at a time, with one animation coroutine held through the shared
 * mobAnimatorRoutine handle, and closing the window hides every instance and stops that routine.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowWithMob : Mimenia.SDK.GUI.WindowBase
{
    [SerializeField] protected EntityData mobEntityData;
    [SerializeField] private GameObject mobParent;

    private List<GameObject> allMobs = new List<GameObject>();

    private Coroutine mobAnimatorRoutine;


    private void StartClickerAnim(GameObject clicker)
    {
        UnitAppearance.StartAnimationLoop(
            clicker.GetComponent<UnitAppearance>(),
            this,
            ref mobAnimatorRoutine);
    }

    private void HideMobsPrefabs()
    {
        foreach (GameObject go in allMobs)
        {
            go.SetActive(false);
        }
        this.StopCoroutine(ref mobAnimatorRoutine);
    }


    private void ShowMobsPrefab(GameObject prefab)
    {
        HideMobsPrefabs();
        foreach (GameObject go in allMobs)
        {
            // Matching is by name: SetMobsPrefab renames each instance to mobEntityData.name, so
            // showing the same entity again finds its copy, and the prefab argument is used only
            // on a miss.
            if (mobEntityData.name == go.name)
            {
                go.SetActive(true);
                StartClickerAnim(go);
                return;
            }
        }
        SetMobsPrefab(prefab);

    }


    private void SetMobsPrefab(GameObject prefab)
    {
        GameObject mob = GameObject.Instantiate(prefab);

        UnitAppearance unitAppearance = mob.GetComponent<UnitAppearance>();
        if (unitAppearance != null)
        {
            // Each component is disabled only if the instance has it, leaving a display copy
            // without these behaviours.
            unitAppearance.enabled = false;
        }

        Billboard unitBillboard = mob.GetComponent<Billboard>();
        if (unitBillboard != null)
        {
            unitBillboard.enabled = false;
        }

        YardUnit unitYardUnit = mob.GetComponent<YardUnit>();
        if (unitYardUnit != null)
        {
            unitYardUnit.enabled = false;
        }

        BoxCollider unitBoxCollider = mob.GetComponent<BoxCollider>();
        if (unitBoxCollider != null)
        {
            unitBoxCollider.enabled = false;
        }

        ClickerObject clickerObject = mob.GetComponent<ClickerObject>();
        if (clickerObject != null)
        {
            clickerObject.enabled = false;
        }

        Pathfinding.RVO.RVOController rvoController = mob.GetComponent<Pathfinding.RVO.RVOController>();
        if (rvoController != null)
        {
            rvoController.enabled = false;
        }

        mob.gameObject.layer = 5;
        mob.name = mobEntityData.name;

        // Layer 5 is Unity's built-in UI layer; every child, inactive ones included, is moved onto
        // it.
        Transform[] children = mob.GetComponentsInChildren<Transform>(true);
        mob.layer = 5;
        foreach (Transform trans in children)
            trans.gameObject.layer = 5;

        mob.SetActive(false);

        // Passing false keeps the prefab's local transform under mobParent; position is then
        // zeroed and world rotation reset.
        mob.transform.SetParent(mobParent.transform, false);
        mob.transform.localPosition = Vector3.zero;
        mob.transform.rotation = Quaternion.identity;
       
        mob.SetActive(true);

        allMobs.Add(mob);

        // The new instance is animated the same way as a reused one.
        StartClickerAnim(mob);
    }

    public void ShowMob()
    {
        mobParent.SetActive(true);

        ShowMobsPrefab(mobEntityData.prefab);

    }


    public override void OnClose()
    {
        HideMobsPrefabs();
        base.OnClose();
    }
}
