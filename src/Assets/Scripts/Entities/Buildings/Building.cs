/*
 * Base for every building entity, holding identity, owner, health, cost and construction state.
 * InitializeMono creates the scene object and registers a salvage action.
 * AnimateBuildingConstruction raises the object out of the ground over time and clears
 * UnderConstruction. The drawing methods render the build menu entries, and Clone makes a shallow
 * copy under a new ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class Building : ISpawnIndicators, IEntity { 
	
	public string Name {get; set;}
	public int EntityType {get; set;}
	public Money ProduceCost {get; set;}
	/// <summary>
	/// IsMine and IsAI compare Owner.ID, so Owner must be set before they are read.
	/// </summary>
	public bool IsMine {get { return Owner.ID == World.MeInfo.ID;}}
	public List<EntityAction> EntityActions {get; set;}
	public int ID {get;set;}
	public Vector3 Position {
		get { return Mono.transform.localPosition; }
		set {Mono.transform.localPosition = value; }
	}
	public EntityMono Mono {get; set;}
	public TargetTypes TargetType{get; set;}
	
	/// <summary>
	/// New buildings start at full health and under construction, with the icon looked up by
	/// building type.
	/// </summary>
	protected Building(int buildingType, string buildingName, 
			Money buildCost, 
			int maximumHealth, Rank requiredToProduce) {
		
		RankRequiredToProduce = requiredToProduce;
		MaximumHealth = maximumHealth;
		Health = MaximumHealth;
		EntityType = buildingType;
		EntityType = buildingType;
		Name = buildingName;
		ProduceCost = buildCost;
		TargetType = TargetTypes.Ground;
		UnderConstruction = true;
		Texture = Entity.Textures[EntityType];
	}
	
	public abstract string Description {
		get;	
	}
	
	public Texture2D Texture;
	public int Health {get; set;}
	public Player Owner {get; set;}
	public int MaximumHealth {get; set;}
	public Rank RankRequiredToProduce {get; set;}
	public const int ConstructionTime = 20;
	public const int MaximumBuildingDistance = 75;
	public const int MinBuildingDistanceFromEnemy = 80;
	public const string CopyRight = "Swords in the Wind has been created by John Roe, only he is free to distribute Swords in the Wind, sell Swords in the Wind, or take credit for the creation of Swords in the WindTHE SOFTWARE IS PROVIDED “AS IS”, WITHOUT WARRANTY OF ANY KIND. Swords in the Wind AND ITS LICENSORS DISCLAIM ALL WARRANTIES AND CONDITIONS, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO ANY IMPLIED WARRANTIES AND CONDITIONS";
	public GameObject ConstructionDistanceIndicator;
	public bool UnderConstruction;
	public int Radius {
		get { return 2; }
	}
	public abstract KeyCode ProduceHotkey {
		get;
	}

	public void InitializeMono(Vector3 pos) {
		InitializeMono(pos, false);
	}
	
	/// <summary>
	/// When instantBuild is set, the object skips the construction animation and is placed at its
	/// resting height immediately.
	/// </summary>
	public virtual void InitializeMono(Vector3 positionToCreateMono, bool instantBuild) {
		Entity.DefaultInitializeMono(this, positionToCreateMono);
		if(instantBuild) {
			Position = new Vector3(Position.x, Mono.YOffset, Position.z);
			UnderConstruction = false;
		}
		EntityActions = new List<EntityAction>();
		// Offline salvage refunds half the cost and removes the building from the world, the
		// selection and every control group. Online play only sends a request to the host.
		EntityActions.Add(new EntityAction("Salvage building (refunds 50% build cost)", KeyCode.E, delegate() {
			if(World.OfflineMode) {
				World.MySavings.AddCommodities(RecoverFromSalvage);
				Mono.CreateDestructionEffect(null);
				World.Entities.Remove(ID);
				UnityEngine.Object.Destroy(Mono.gameObject);
				InputHandler.SelectedEntities.Remove(ID);
				// Moves the main selection to any remaining selected entity, or to null when none
				// remain.
				InputHandler.MainSelectedEntity = InputHandler.SelectedEntities.Values.FirstOrDefault();
				foreach(var controlGroup in InputHandler.UnitControlGroups.Values) controlGroup.Remove(ID);
			}
			else 
				World.WRPC("ReqSalvageBuilding", ID);
		}));
	}

	/// <summary>
	/// Coroutine that takes ConstructionTime + 5 = 25 seconds in 0.1-second steps, moving the
	/// building from y = -8 up to 0. At 12.5 seconds left it is 50% complete, which gives y = -4.
	/// After the loop it snaps to YOffset. The smoke effect is set to destroy itself after the same
	/// 25 seconds.
	/// </summary>
	public virtual IEnumerator AnimateBuildingConstruction(PendingConstruction pendingCon) {
		GameObject smoke = UnityEngine.Object.Instantiate(Entity.ConstructionSFX, new Vector3(Mono.Position.x, 0 ,Mono.Position.z), Quaternion.identity) as GameObject; 
		float timeLeft = ConstructionTime + 5;
		smoke.GetComponent<AutoDestroy>().TimeUntilDestroy = timeLeft;
		while(timeLeft > 0) {
			timeLeft -= .1f;
			float percentComplete = 1 - (timeLeft / (ConstructionTime + 5));
			float yPosForConstruction = -8 + (8 * percentComplete);

			
			// Stops early if the building's object was destroyed mid-build, removing the smoke as
			// well.
			if(Mono == null) {
				if(smoke != null)
					UnityEngine.Object.Destroy(smoke);
				yield break;
			}

				
			Position = new Vector3(Position.x, yPosForConstruction, Position.z);
			yield return new WaitForSeconds(.1f);
		}
		if(Mono == null) yield break;
		Position = new Vector3(Position.x, Mono.YOffset, Position.z);
		UnderConstruction = false;
	}
	
	public Money RecoverFromSalvage {
		get {
			// Refunds half of the produce cost; for example, 4000 returns 2000.
			return new Money(ProduceCost.Amount / 2);
		}
	}
	
	public bool IsAI {
		get {
			return Owner.ID == World.AI.ID;
		}
	}
	
	public virtual void SpawnIndicators() {
		// Shows the build radius as a scaled disc parented to the building and lifted half a unit.
		// It stays hidden unless the construct-building panel is open.
		ConstructionDistanceIndicator = UnityEngine.Object.Instantiate(InputHandler.DistanceIndicator, Mono.transform.position, Quaternion.identity) as GameObject;
		ConstructionDistanceIndicator.renderer.material.color = new Color(0,200,0,.1f);
		ConstructionDistanceIndicator.transform.localScale = new Vector3(MaximumBuildingDistance, 1, MaximumBuildingDistance);
		ConstructionDistanceIndicator.transform.parent = Mono.transform;
		ConstructionDistanceIndicator.transform.position += Vector3.up / 2;
		if(GUIHandler.LWDisplay != LeftWindowDisplay.ViewingConstructBuilding)
			ConstructionDistanceIndicator.renderer.enabled = false;
	}
	
	public void DrawHotkeyButton(Rect rect) {
		// Clicking the button selects this building as the one to place. The labels show the
		// hotkey and the cost.
		if(GUI.Button(rect, Entity.Textures[EntityType])) 
			InputHandler.SelectedBuildingToConstruct = this;
		
		GUI.Label(new Rect(rect.xMin + 100, rect.yMin + 18, rect.width, rect.height), ProduceHotkey.ToString());
		GUI.Label(new Rect(rect.xMin + 55, rect.yMin, rect.width, 40), Commodity.Icons[CommodityTypes.Money]);
		GUI.Label(new Rect(rect.xMin + 92, rect.yMin, rect.width, 40), "$" + GUIHandler.Commify(ProduceCost.Amount));
	}
	
	public virtual void DrawConstructionSelection(Rect rect) {
		GUI.Box(rect, Entity.Textures[EntityType]);
		GUI.Label(new Rect(rect.xMin + 14, rect.yMin, rect.width, 24), Name);
		GUI.Label(new Rect(rect.xMin + 133, rect.yMin, rect.width -143, 20), Commodity.Icons[CommodityTypes.Money]);
		GUI.Label(new Rect(rect.xMin + 163, rect.yMin, rect.width -163, 20), GUIHandler.Commify(ProduceCost.Amount));
		
	}

	public IEntity Clone (int entityID)
	{
		// MemberwiseClone copies fields shallowly, so reference members such as EntityActions and
		// Mono stay shared with the source until reassigned.
		IEntity entity = MemberwiseClone() as IEntity;
		entity.ID = entityID;
		return entity;
	}
}
