using UnityEngine;
using System;

//determines how each factor is affected by world progress
//effects weight values

[Serializable]
public class Weight {
	/**
	 * how the world progress affects this weight
	 * e.g. linearly, flat, x^2, etc 
	 **/
	
	public WeightInterpolation interpolation;
	
	/**
	 * what determines the weight of this value.
	 **/
	
	public WeightType type;
	
	/**
	 * the weight curve we'd like to interpolate along.
	 **/
	
	public AnimationCurve curve;
	
	public Weight() {
		this.interpolation = WeightInterpolation.CONSTANT;
		this.type = WeightType.GOALS;
		// The default curve is flat at zero, so an unset weight always evaluates to 0.
		this.curve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	}
	
	/** 
	 * given the goals and progress, determine the weight of this value
	 **/
	
	public float GetWeight(float goals, float progress) {
		float pos = 0;
		switch (this.type) {
		case WeightType.GOALS:
			// Every type other than GOALS reads progress.
			pos = goals;
			break;
		default:
			pos = progress;
			break;
		}
		
		return this.curve.Evaluate(pos);
	}
}

//use this as a resource asset to load anywhere

public class SpawnWeights : ScriptableObject {
	public Weight needed;
	public Weight total;
	public Weight difficultyBias;
	public Weight difficultyWeight;
	public Weight difficultyNeededBias;
	//number of guaranteed zombies from reclaimed floors
	public float reclaimed;
	
	public const string weightsDirectory = "SpawnSettings/";
	
	public static SpawnWeights LoadWeights(string n) {
		if (string.IsNullOrEmpty(n)) {
			return null;
		}
		// Gives null when no asset of this type exists at the path.
		return Resources.Load(SpawnWeights.weightsDirectory + n) as SpawnWeights;
	}
}
