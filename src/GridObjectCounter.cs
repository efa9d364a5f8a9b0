/*
 * Keeps a running total of object area against a cap of 300; IsMaxed reports when the cap is
 * reached.
 */
using UnityEngine;

public class GridObjectCounter : MonoBehaviour {

    static GridObjectCounter s_instance;
    public static GridObjectCounter Instance {
        get {
            // Creates a host object on first access if none exists. Awake keeps the first instance
            // as the shared one.
            if (s_instance == null) {
                var go = new GameObject("GridObjectCounter");
                s_instance = go.AddComponent<GridObjectCounter>();
            }
            return s_instance;
        }
    }

    int m_area;
    int m_maxArea = 300;

    void Awake() {
        if (s_instance == null) {
            s_instance = this;
        }
    }

    public void Add (int area) {
        m_area += area;
    }

    public void Subtract (int area) {
        m_area -= area;
    }

    public bool IsMaxed () {
        return m_area >= m_maxArea;
    }
}
