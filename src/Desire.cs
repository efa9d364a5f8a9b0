/*
 * Tracks one need level per activity type: each update it rises by its tick rate up to 50 unless
 * the character's satisfaction generator offers the type, then falls by the offered amount when
 * satisfiable. Inertia biases the level used for sorting and scoring.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Desire : IComparable
{
    public const float MAX_DESIRE = 50.0f;

    public enum Type { Talk, Dance, Look, Wander, Ride, Ice, Quest }
    public Type type;
    public float currentDesire;
    public float desireTickRate;
    public float inertia;

    public Desire()
    {

    }

    public void UpdateDesire(Character character)
    {
        // If the type is offered but cannot be satisfied, the desire is left unchanged this
        // update.
        if (character.satisfactionGenerator == null || !character.satisfactionGenerator.HasDesire(this.type))
        {
            IncreaseDesire();
        }
        else if (character.satisfactionGenerator.CanSatisfy(character))
        {
            SatisfyDesire(character.satisfactionGenerator.GetDesire(this.type));
        }
    }

    private void IncreaseDesire()
    {
        // Increase the desire by default tick rate 
        currentDesire = Mathf.Min(currentDesire + desireTickRate, MAX_DESIRE);

        // Rising discards any inertia bias.
        inertia = 0.0f;
    }

    private void SatisfyDesire(float value)
    {
        currentDesire = Mathf.Max(0.0f, currentDesire - value);
        // Inertia is not clamped, so repeated satisfaction can push the ranking level below
        // currentDesire.
        inertia -= value;
    }

    public float GetDesireLevel()
    {
        return currentDesire + inertia;
    }

    public int CompareTo(object obj)
    {
        if (obj == null) return 1;

        Desire otherDesire = obj as Desire;
        if (otherDesire != null)
        {
            // Reversed order sorts the highest level first, e.g. 30 before 10.
            return otherDesire.GetDesireLevel().CompareTo(GetDesireLevel());
        }
        else
        {
            throw new ArgumentException("Object is not a Desire");
        }
    }

    public static float MeasureSatisfaction(Desire[] desires, DesireSatisfier ds)
    {
        float measure = 0.0f;

        foreach (Desire desire in desires)
        {
            if (ds.HasDesire(desire.type))
            {
                // A level of 25 with an offer of 4 adds 25*4/50 = 2.
                measure += (desire.GetDesireLevel() * ds.GetDesire(desire.type)) / MAX_DESIRE;
            }
        }

        return measure;
    }

    public void AddInertia(float value)
    {
        // A boost cannot stack on positive inertia.
        if (inertia <= 0)
        {
            inertia += value;
        }
    }
}
