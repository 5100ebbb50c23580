/*
 * A process-wide dictionary that links model objects to behaviours, created lazily under
 * double-checked locking. Setting a pair replaces any existing entry, and setting a null behaviour
 * only removes it.
 */
using System;
using System.Collections.Generic;

public sealed class ModelBehaviorMapper {

	private static volatile ModelBehaviorMapper instance;
	private static object syncRoot = new Object();
	private Dictionary<Object,Object> mapping;

	private ModelBehaviorMapper() {
		mapping = new Dictionary<Object,Object>();
	}

	public static ModelBehaviorMapper Instance {
		get {
			if (instance == null) {
				lock(syncRoot) {
					if (instance == null) {
						instance = new ModelBehaviorMapper();
					}
				}
			}
			return instance;
		}
	}

	public void SetBehaviorForModel(Object model, Object behavior) {
		if (model != null) {
			if (mapping.ContainsKey(model)) {
				mapping.Remove(model);
			}

			if (behavior != null) {
				mapping.Add(model, behavior);
			}
		}
	}

	public void RemoveBehaviorForModel(Object model) {
		if (model != null) {
			mapping.Remove(model);
		}
	}

	public Object GetBehaviorForModel(Object model) {
		Object returnValue = null;
		// Unmapped models return null, but a null model makes TryGetValue throw.
		mapping.TryGetValue(model, out returnValue);
		return returnValue;
	}
}
