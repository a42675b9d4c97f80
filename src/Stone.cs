/*
 * Plain data record for a stone: name, value, hit points and defence.
 */
using UnityEngine;

public class Stone {

    public string Name { get; set; }
    public double Value { get; set; }
    public double Hp { get; set; }
    public double Defence { get; set; }

}
