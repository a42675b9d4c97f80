/*
 * Plain data holder for a skill: its rank, cost, effect, cap and three display texts.
 */
using UnityEngine;

public class Skill {


	public double Rank { get; set; }
	public double Cost { get; set; }
	public double Effect { get; set; }
	public double Cap { get; set; }
	public string Description { get; set; }
    public string Title { get; set; }
    public string EffectDesc { get; set; }

}
