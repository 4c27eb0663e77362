/*
 * Turns each frame's mouse and keyboard state into strategy-game actions. These include selecting
 * entities by click, double click, drag box or numbered control group, ordering moves and attacks,
 * placing buildings and reinforcements, and switching the left GUI window. All state is static and
 * shared. ProcessEntityInput writes the raycast fields that the construction, production and click
 * handlers read later in the same ProcessMouseInput call. SelectedEntities and MainSelectedEntity
 * are read and rewritten by both the mouse path and the keyboard path. Offline actions change
 * World directly, while online ones go out through World.WRPC. LoadResources must run before any
 * input processing, because the preview objects and lookup tables it fills are dereferenced
 * without checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// <summary>
/// Every member is static, so the process holds a single selection and placement state and never
/// needs an instance.
/// </summary>
class InputHandler
{
    private const string Space = " -";


    #region Mouse Input Processing

    #region Minimap Mouse Input Processing

    /// <summary>
    /// Reacts only while the cursor is inside the minimap, bounded on the left and top by
    /// GUIHandler.MinimapLeft and MinimapTop and on the right and bottom by a 3-pixel margin from
    /// the screen edge. It does not consume the click, so the same press still flows through the
    /// rest of ProcessMouseInput.
    /// </summary>
    private static void ProcessMinimapMouseInput() {
        // The vertical test flips Unity's bottom-up mouse y into top-down GUI space. For example,
        // with a 768-pixel screen, MinimapTop 568 and mouse y 100, the flipped value is 668, which
        // lies between 568 and 765, so the cursor counts as inside.
        if (Input.mousePosition.x > GUIHandler.MinimapLeft && Input.mousePosition.x < Screen.width - 3   &&   Screen.height - Input.mousePosition.y > GUIHandler.MinimapTop && Screen.height - Input.mousePosition.y < Screen.height - 3) 
        {
            // The x value becomes relative to the minimap's left edge, and y stays bottom-up,
            // shifted by the 3-pixel margin. For example, a mouse at (MinimapLeft + 40, 53) gives
            // (40, 50), so (0, 0) is the minimap's bottom-left corner.
            Vector2 minimapPosition = new Vector2(Input.mousePosition.x - GUIHandler.MinimapLeft, Input.mousePosition.y - 3);
            // Computed once and shared by both buttons: a left press focuses the camera there and
            // a right press orders the selection there.
            Vector3 minimapWorldPosition = GUIHandler.MinimapToWorldPosition(minimapPosition);
            
            //focus on position
            if (Input.GetKeyDown(KeyCode.Mouse0))
                CameraController.FocusPosition(minimapWorldPosition);

            //move selected
            else if (Input.GetKeyDown(KeyCode.Mouse1))            
                World.MoveSelectedEntities(minimapWorldPosition);                                
        }
    }

    #endregion Minimap Mouse Input Processing


    /// <summary>
    /// Prefab used as the template for the single shared construction range indicator created in
    /// LoadResources.
    /// </summary>
    public static GameObject DistanceIndicator;
    /// <summary>
    /// Prefab instantiated at the ground point of each right-click move order. The instance is not
    /// tracked here.
    /// </summary>
    public static GameObject RightClickFlag;
    /// <summary>
    /// Smoke prefab spawned where an offline reinforcement is queued.
    /// </summary>
    public static GameObject ReinforcementSmoke;

    /// <summary>
    /// Keyed by entity ID, so an entity appears at most once. OnMouseUp can replace this dictionary
    /// with a new instance instead of refilling it, so a reference kept from an earlier frame can
    /// go stale.
    /// </summary>
    public static Dictionary<int, IEntity> SelectedEntities = new Dictionary<int, IEntity>();
    
    #region MarqueeSelect

    public static Texture marqueeGraphics;    
    /// <summary>
    /// Press point of the drag box in GUI coordinates, with y measured from the top of the screen.
    /// </summary>
    public static Vector2 marqueeOrigin;    
    /// <summary>
    /// Offset from marqueeOrigin to the current cursor. Either component goes negative when the
    /// drag runs left or up.
    /// </summary>
    public static Vector2 marqueeSize;    
    /// <summary>
    /// Drag box tested in OnMouseUp. Its width or height can be negative, and under the default
    /// Rect.Contains such a rectangle contains no point, which is why backupRect exists.
    /// </summary>
    public static Rect marqueeRect;
    /// <summary>
    /// Copy of marqueeRect rebuilt with positive width and height while the drag is held. Its size
    /// is zeroed on release and on Tab or Escape.
    /// </summary>
    public static Rect backupRect;

    #endregion MarqueeSelect

    
    /// <summary>
    /// Representative of the selection. It receives right-click attack orders, supplies the
    /// EntityActions hotkeys and sets the TargetType filter for double-click selection. Clearing
    /// SelectedEntities does not reset it, so it can outlive the selection.
    /// </summary>
    public static IEntity MainSelectedEntity;    

    private static Building selectedBuildingToConstruct;
    /// <summary>
    /// Setting this swaps which preview building is visible by reusing the objects preinstantiated
    /// in Entity.EntityMonoGameObjects. Preconditions: value is not null, its EntityType is a key
    /// of that table (7 to 10 in LoadResources), and SelectedBuildingToConstructGameObject already
    /// holds an object.
    /// </summary>
    public static Building SelectedBuildingToConstruct
    {
        get { return selectedBuildingToConstruct; }
        set 
        {
            selectedBuildingToConstruct = value;
            // Hides the outgoing preview first, so only the newly chosen building shows.
            SelectedBuildingToConstructGameObject.SetActive(false);
            // Reuses a stored instance rather than creating one, so switching buildings allocates
            // nothing.
            SelectedBuildingToConstructGameObject = Entity.EntityMonoGameObjects[value.EntityType];
            // The new preview is then placed at the cursor each frame by ProcessConstructionInput.
            SelectedBuildingToConstructGameObject.SetActive(true);

            //showing shooting range indicator if it's military
            if (value is MilitaryBuilding)
            {
                // Detaches the indicator first so that the position and scale set next apply in
                // world space and not relative to the previous preview.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.transform.parent = null;
                // The renderer is disabled again in the else branch, so non-military buildings
                // show no range circle.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.enabled = true;
                // Centres the circle on the preview's current position.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.transform.position = SelectedBuildingToConstructGameObject.transform.position;

                // The cast cannot fail, because this branch is entered only when value is a
                // MilitaryBuilding.
                MilitaryBuilding militaryBuilding = value as MilitaryBuilding;
                // Scales the horizontal axes by Range and leaves height at 1. For example, a Range
                // of 40 gives a scale of (40, 1, 40) on the indicator mesh.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.transform.localScale = new Vector3(militaryBuilding.Range, 1, militaryBuilding.Range);
                // Gives the circle a red tint with 0.1 alpha.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.material.color = new Color(200, 0, 0, 0.1f);

                // Parenting to the preview makes the circle follow the cursor as
                // ProcessConstructionInput moves the preview.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.transform.parent = SelectedBuildingToConstructGameObject.transform;
                // Applied after parenting, so the lift is half a world unit above the preview's
                // base point.
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.transform.position += Vector3.up / 2;
            }
            else
                MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.enabled = false;

        }
    }

    private static MilitaryEntity selectedEntityToProduce;
    /// <summary>
    /// Each assignment destroys the previous production preview and instantiates a fresh copy of
    /// the prefab for value.EntityType. The prefab comes from Entity.EntityMonoPrefabs, which holds
    /// keys 0 to 10.
    /// </summary>
    public static MilitaryEntity SelectedEntityToProduce
    {
        get { return selectedEntityToProduce; }
        set 
        {
            selectedEntityToProduce = value;
            // Object.Destroy takes effect at the end of the frame, so the old preview briefly
            // coexists with the new one.
            GameObject.Destroy(SelectedEntityToProduceGameObject);
            // Created at the world origin. ProcessProductionInput moves it to the cursor on the
            // next frame it runs.
            SelectedEntityToProduceGameObject = GameObject.Instantiate(Entity.EntityMonoPrefabs[value.EntityType], new Vector3(), Quaternion.identity) as GameObject;
            // Stripping EntityMono makes the preview purely visual. If the cursor ray hits it,
            // ProcessEntityInput finds no EntityMono, so it is not treated as a hovered entity.
            GameObject.Destroy(SelectedEntityToProduceGameObject.GetComponent<EntityMono>());
        }
    }

    /// <summary>
    /// Recreated by the SelectedEntityToProduce setter on every change of unit type.
    /// </summary>
    public static GameObject SelectedEntityToProduceGameObject;

    /// <summary>
    /// Always one of the shared instances in Entity.EntityMonoGameObjects. It is shown and hidden,
    /// never destroyed.
    /// </summary>
    public static GameObject SelectedBuildingToConstructGameObject;

    /// <summary>
    /// False while a placement page is open, because the left button places things there. It tests
    /// the same condition as ProcessingDragSelection, so it is true whenever ProcessDragSelection
    /// is reached from ProcessMouseInput.
    /// </summary>
    private static bool DragSelectEnabled
    {
        get
        {
            return GUIHandler.LWDisplay != LeftWindowDisplay.ViewingConstructBuilding && GUIHandler.LWDisplay != LeftWindowDisplay.ViewingProduceUnit;
        }
    }

    public static NaturalResource SelectedNaturalResource;

    public static Light SelectionLight;
    
    /// <summary>
    /// Camera ray tested against TerrainLayer only, so its point is the ground under the cursor
    /// even when a unit is in the way. That point is the target for moves and placement. On a miss,
    /// the out parameter is reset to its default and point is the zero vector.
    /// </summary>
    public static RaycastHit terrainHugHit;
    /// <summary>
    /// First collider of any layer along the camera ray, limited to 500 units. This is the source
    /// of Hovered.
    /// </summary>
    public static RaycastHit normalHit;
    /// <summary>
    /// Ray cast straight down from 250 units above terrainHugHit.point. Its collider is whatever
    /// lies highest over that ground spot, so its tag shows whether something covers the ground,
    /// and its normal gives the slope there.
    /// </summary>
    public static RaycastHit topDownHit;
    /// <summary>
    /// Result of the terrain-only raycast. Every placement and move path requires it to be true.
    /// </summary>
    public static bool hoveringTerrain;
    /// <summary>
    /// Any object hit first, terrain included. It is null when the camera ray hits nothing within
    /// 500 units.
    /// </summary>
    public static GameObject Hovered;
    /// <summary>
    /// Null unless the first-hit object itself carries an EntityMono.
    /// </summary>
    public static EntityMono EntityMonoHovered;
    

    /// <summary>
    /// Last control group recalled. It starts at 0, which no digit from 1 to 9 matches, so the
    /// first recall after start never moves the camera.
    /// </summary>
    private static int SelectedControlGroupNumber;
    /// <summary>
    /// Maps a group number to its own ID-keyed dictionary of entities. Keys 1 to 9 must exist
    /// before a digit is pressed, because ProcessKeyboardInput uses the indexer directly.
    /// </summary>
    public static Dictionary<int, Dictionary<int, IEntity>> UnitControlGroups = new Dictionary<int, Dictionary<int, IEntity>>();

    /// <summary>
    /// Per-frame entry point for the mouse. The mouse counts as over the GUI in two cases: the
    /// bottom window is shown and the cursor is below y 200 and left of BtmRect.xMax, or an Event,
    /// Information or Market window is open and x is under 340. Being over the GUI blocks only
    /// clicks and placement. At most one of production placement, construction placement or plain
    /// click handling runs. A placement page with the cursor off the terrain falls through to
    /// ProcessClick, which then only updates the double-click timer.
    /// </summary>
    public static void ProcessMouseInput()
    {
        // Runs before the GUI test, so minimap clicks are handled whatever window is open.
        ProcessMinimapMouseInput();        

        //Mouse not over information window variable in order to prevent mouse clicks from going through information window
        bool mouseNotCollidingWithGUI = true;
        
        //check if mouse position is out of bounds for gui elements
        if( (GUIHandler.WindowIsOnBottom && Input.mousePosition.y < 200 && Input.mousePosition.x < GUIHandler.BtmRect.xMax) ||
            ((GUIHandler.LWDisplay == LeftWindowDisplay.Event || GUIHandler.LWDisplay == LeftWindowDisplay.Information || GUIHandler.LWDisplay == LeftWindowDisplay.Market) && Input.mousePosition.x < 340))
                mouseNotCollidingWithGUI = false;

        //Raycast object
        ProcessEntityInput();

        //Processing Unit Construction, checking if the left window's building page is opened and it has a valid click
        if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingProduceUnit && hoveringTerrain)
            ProcessProductionInput(mouseNotCollidingWithGUI);

        //Processing Building Construction, checking if the left window's building page is opened and it has a valid click
        else if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingConstructBuilding && hoveringTerrain)                    
            ProcessConstructionInput(mouseNotCollidingWithGUI);


        //Processing click, checking if the left, the right, or the left and right mouse button were clicked, and GUI isn't being hidden
        else if(mouseNotCollidingWithGUI)
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
                ProcessClick();
        
        //process drag selection if left mouse is being held down
        if (ProcessingDragSelection)
            ProcessDragSelection();
        
    }

    /// <summary>
    /// True unless a placement page is open, which keeps the drag box from starting while the left
    /// button is placing buildings or units.
    /// </summary>
    private static bool ProcessingDragSelection
    {
        get
        {
            return GUIHandler.LWDisplay != LeftWindowDisplay.ViewingProduceUnit && GUIHandler.LWDisplay != LeftWindowDisplay.ViewingConstructBuilding;
        }
    }


    #region Entity Input

    /// <summary>
    /// Refreshes the hover state with three raycasts, each limited to 500 units. The later handlers
    /// in the same frame read these results instead of casting their own rays.
    /// </summary>
    private static void ProcessEntityInput()
    {              
        //terrain hug hit point
        hoveringTerrain = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out terrainHugHit, 500, 1 << LayerMask.NameToLayer("TerrainLayer"));
        
        //one for top down hit point
        Ray topDownRay = new Ray(terrainHugHit.point + Vector3.up * 250, Vector3.down);
        // The return value is ignored. When nothing lies below the start point, topDownHit keeps
        // its default and its collider is null.
        Physics.Raycast(topDownRay, out topDownHit, 500);

        //one for normal hit point
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out normalHit, 500))
        {
            // This can be terrain or any other collider. EntityMonoHovered separates entities from
            // everything else.
            Hovered = normalHit.collider.gameObject;
            // GetComponent looks only at this object, not at parents or children, so a hit on a
            // child collider of an entity yields null here.
            EntityMonoHovered = Hovered.GetComponent<EntityMono>();
        }
        else
        {
            // Clearing both fields keeps a stale hover from earlier frames out of ProcessClick and
            // OnMouseUp.
            Hovered = null;
            EntityMonoHovered = null;
        }


        // An entity counts as an enemy when another player owns it and it is either AI-controlled
        // or its owner's stance in my Stances table is anything but Alliance. For example, an
        // owner with ID 5 who is not AI and has Stances[5] equal to Alliance gives false.
        GUIHandler.HoveringOverEnemy = EntityMonoHovered != null && EntityMonoHovered.Entity.Owner.ID != World.MeInfo.ID && (EntityMonoHovered.Entity.IsAI || World.MeReference.Stances[EntityMonoHovered.Entity.Owner.ID] != StanceType.Alliance);
    }

    #endregion Entity Input



    #region Construction Input

    /// <summary>
    /// Keeps the preview under the cursor, then passes a left click through nested gates before
    /// placing. The ground must be tagged Terrain, the point must lie strictly between 300 and 600
    /// on both x and z, the cost must be affordable and the slope under 30 degrees. Every existing
    /// building of any owner must be farther away than the sum of both radii (radii 10 and 8 need
    /// more than 18 units). At least one of my buildings must be within
    /// Building.MaximumBuildingDistance, and no pending slot may be full. Failing any gate does
    /// nothing, with no message.
    /// </summary>
    private static void ProcessConstructionInput(bool mouseNotCollidingWithGUI)
    {
        //Moving the selected building around the terrain
        SelectedBuildingToConstructGameObject.transform.position = terrainHugHit.point;

        //check if it's the ground being hit
        if (topDownHit.collider.tag == "Terrain")
        {
            //check if inside map
            if (topDownHit.point.x > 300 && topDownHit.point.z > 300 && topDownHit.point.x < 600 && topDownHit.point.z < 600)
            {
                //check if there's enough resources and the ground isn't too steep
                if (World.MySavings.CanAfford(SelectedBuildingToConstruct.ProduceCost) && Vector3.Angle(topDownHit.normal, Vector3.up) < 30)
                {
                    //check if there aren't any buildings in the way
                    if (World.Entities.Values.Where(e => e is Building).Select(e => e as Building).All(b => Vector3.Distance(b.Position, topDownHit.point) > b.Radius + SelectedBuildingToConstruct.Radius))
                    {
                        //check if there's a building of mine near it                    
                        if (World.Entities.Values.Where(e => e is Building && e.IsMine).Select(e => e as Building).Any(b => Vector3.Distance(b.Position, topDownHit.point) < Building.MaximumBuildingDistance))
                        {
                            //checking if there's a free slot in world.pendingconstruction, if so then the user can click
                            if (!World.AtMaxPendings)
                            {
                                //checking if the user wants to construct the building, if so
                                if (Input.GetKeyDown(KeyCode.Mouse0) && mouseNotCollidingWithGUI)
                                {
                                    // Offline creates the building locally. Online sends only the
                                    // type and the x and z of the top-down hit, so the height and
                                    // any cost deduction are left to the receiver.
                                    if (World.OfflineMode)
                                    {
                                        // Clones the prototype under a fresh ID from
                                        // World.EntityIDGen, so the new building has its own key
                                        // in World.Entities.
                                        Building newBuilding = SelectedBuildingToConstruct.Clone(World.EntityIDGen.GetID()) as Building;
                                        // Cost is deducted when the building is placed, before
                                        // construction finishes.
                                        World.MySavings.SubtractCommodities(newBuilding.ProduceCost);
                                        // Ownership is set before InitializeMono, the next call
                                        // made on the building.
                                        newBuilding.Owner = World.MeReference;
                                        // Offline placement uses the terrain-hug point, while the
                                        // online request sends the top-down hit's coordinates.
                                        newBuilding.InitializeMono(terrainHugHit.point);
                                        
                                        // Dictionary.Add throws if the ID is already present,
                                        // which is why the clone gets a fresh ID.
                                        World.Entities.Add(newBuilding.ID, newBuilding);
                                        // Registers the building's collider so radar features can
                                        // pick it up.
                                        World.RadarObjects.Add(newBuilding.Mono.collider);
                
                                        // This PendingConstruction, owned by World.MeReference,
                                        // drives only the construction animation coroutine.
                                        PendingConstruction pending = new PendingConstruction(terrainHugHit.point, newBuilding, World.MeReference);
                                        // World.SRoutine starts the animation as a coroutine, so
                                        // it runs across frames after this method returns.
                                        World.SRoutine(newBuilding.AnimateBuildingConstruction(pending));

                                        // This is a second, separate PendingConstruction built
                                        // with World.MeInfo, and it is the one stored in
                                        // World.PendingConstruction.
                                        World.PendingConstruction.Add(new PendingConstruction(terrainHugHit.point, newBuilding, World.MeInfo));

                                        //sound
                                        GameAudio.PlaySound(GameAudio.CommandMove);                                    
                                    }
                                    //online
                                    else
                                        World.WRPC("ReqConstructBuilding", SelectedBuildingToConstruct.EntityType, topDownHit.point.x, topDownHit.point.z);
                                }
                            }

                        }                    
                    }
                    
                }                                                                                
            }
        }
    }

    #endregion Construction Input



    #region Production Input

    /// <summary>
    /// Keeps the unit preview under the cursor and, on a left click that is not over the GUI,
    /// orders the selected unit type at the ground point if it is affordable and a pending slot is
    /// free. The sound plays on both the online and offline paths. The caller enters only when
    /// hoveringTerrain is true, so the inner hoveringTerrain test always passes.
    /// </summary>
    private static void ProcessProductionInput(bool mouseNotCollidingWithGUI)
    {
        //moving the selected production unit around the terrain
        SelectedEntityToProduceGameObject.transform.position = terrainHugHit.point;
       

        //check if it's the ground being hit
        if (hoveringTerrain)
        {
            //check if there's enough resources
            if (World.MySavings.CanAfford(SelectedEntityToProduce.ProduceCost))
            {
                //checking if there's a free pending queue
                if (!World.AtMaxPendings)
                {
                    // The NoMovementZone test uses the top-down hit, so it checks whatever
                    // collider lies highest over the ground spot, not the terrain itself.
                    if (Input.GetKeyDown(KeyCode.Mouse0) && mouseNotCollidingWithGUI && topDownHit.collider.gameObject.tag != "NoMovementZone")
                    {
                        //Online
                        if (!World.OfflineMode)
                            World.WRPC("ReqProduceEntityAtPosition", SelectedEntityToProduce.EntityType, topDownHit.point.x, topDownHit.point.z);

                        //Offline
                        else
                        {
                            // Repeats the outer affordability check. Savings do not change in
                            // between, so it gives the same result.
                            if (World.MySavings.CanAfford(SelectedEntityToProduce.ProduceCost))
                            {
                                // Offline production pays at order time, before the unit arrives.
                                World.MySavings.SubtractCommodities(SelectedEntityToProduce.ProduceCost);
                                // Queues the reinforcement at the cursor's ground point for
                                // World.MeReference rather than spawning the unit immediately.
                                World.PendingReinforcements.Add(new PendingReinforcement(25, SelectedEntityToProduce, terrainHugHit.point, World.MeReference));
                                // Purely visual. The smoke instance is not tracked or cleaned up
                                // here.
                                GameObject.Instantiate(ReinforcementSmoke, terrainHugHit.point, Quaternion.identity);
                            }
                        }

                        //play sound
                        GameAudio.PlaySound(GameAudio.BuildingConstructed);
                    }
                }
            }
        }

    }

    #endregion Production Input

    #region Click

    //double click check variable
    private static float LastMonoClick;
    /// <summary>
    /// Set by ProcessClick and read by OnMouseUp, which skips drag-box selection when it is true.
    /// </summary>
    public static bool DoubleClicking;

    /// <summary>
    /// Runs on any left or right press outside the GUI. Presses of either button less than 0.25
    /// seconds apart count as a double click. For example, presses at 10.00 and 10.20 give 0.20, so
    /// the second press is a double click. LastMonoClick is updated on every press, so a third
    /// quick press also counts.
    /// </summary>
    private static void ProcessClick()
    {
        #region check for double click
        
        //If clicking within a certainamount of seconds
        if (Time.time - LastMonoClick < .25f)        
            DoubleClicking = true;
        
        //else, reset the double clicking settings
        else        
            DoubleClicking = false;

        //Last time player clicked on entity
        LastMonoClick = Time.time;

        #endregion

        // Entity branch. A double click selects visible matching units, a left press selects the
        // hovered entity, and a right press makes MainSelectedEntity attack it. The right press
        // needs a MainSelectedEntity but does not check who owns either entity.
        if (EntityMonoHovered != null && GUIHandler.LWDisplay != LeftWindowDisplay.ViewingProduceUnit && GUIHandler.LWDisplay != LeftWindowDisplay.ViewingConstructBuilding)
        {
            //if double clicking


            if (DoubleClicking)
            {
                // The camera's frustum planes let TestPlanesAABB decide which entities' collider
                // bounds are on screen.
                Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
                  

                //selecting all on screen, like StarCraft
                if (World.Entities.Values.Any(e => e.IsMine && GeometryUtility.TestPlanesAABB(planes, e.Mono.gameObject.collider.bounds) && e.TargetType == MainSelectedEntity.TargetType))
                {
                    //if there isn't a unit collider on screen, dont do anything, because that means they
                    //are guarding an ally, or are defending a friendly territory
                    
                    //else, proceed
                    SelectedEntities.Clear();

                    // Matches own on-screen entities whose TargetType equals MainSelectedEntity's,
                    // the entity chosen by the preceding single click. It requires
                    // MainSelectedEntity to be non-null and every entity in World.Entities to have
                    // a Mono with a collider. The Any check just before it keeps the selection
                    // unchanged when nothing matches.
                    foreach (IEntity e in World.Entities.Values.Where(e => e.IsMine && GeometryUtility.TestPlanesAABB(planes, e.Mono.gameObject.collider.bounds) && e.TargetType == MainSelectedEntity.TargetType))                                        
                        SelectedEntities.Add(e.ID, e);
                                        
                    // Opens the entity window for the new group.
                    GUIHandler.LWDisplay = LeftWindowDisplay.ViewingEntity;
                    // The Any check above guarantees at least one entry, so First cannot fail.
                    MainSelectedEntity = SelectedEntities.Values.First();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // A single left press replaces the whole selection, whoever owns the hovered
                // entity.
                SelectedEntities.Clear();

                // Stored under the entity's ID, matching how every other path keys
                // SelectedEntities.
                SelectedEntities.Add(EntityMonoHovered.Entity.ID, EntityMonoHovered.Entity);
                // The clicked entity becomes the representative immediately, so a quick second
                // click reads its TargetType in the double-click branch.
                MainSelectedEntity = EntityMonoHovered.Entity;


                // Switches the left window to the entity view.
                GUIHandler.LWDisplay = LeftWindowDisplay.ViewingEntity;
            }
            else if (Input.GetKeyDown(KeyCode.Mouse1) && MainSelectedEntity != null)
                MainSelectedEntity.Mono.Attack(EntityMonoHovered.Entity);
        }

        else if (EntityMonoHovered == null && hoveringTerrain)
        {
            //if moving an entity
            if (Input.GetKeyDown(KeyCode.Mouse1) && MainSelectedEntity != null && GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)
            {
                // Offline, each selected entity of mine drops its military target, and all movable
                // ones get paths together in one call. Online, the move goes through
                // World.MoveSelectedEntities.
                if (World.OfflineMode)
                {
                    // Collecting the units first lets EntityMonoMovableOffline.SetPathsForUnits
                    // plan the group as a whole instead of one unit at a time.
                    List<IEntityMonoMoveableOffline> movingMonos = new List<IEntityMonoMoveableOffline>();

                    // Foreign entities stay selected but are skipped, so only my units receive
                    // orders.
                    foreach (IEntity entity in SelectedEntities.Values)
                    {
                        //if it's not mine, forget about setting path
                        if (!entity.IsMine)
                            continue;                        

                        //if it's military, set target to null
                        if (entity is IMilitaryEntity)
                            (entity as IMilitaryEntity).Target = null;                        

                        //if it's a movable unit
                        if (entity.Mono is IEntityMonoMoveableOffline)
                            movingMonos.Add(entity.Mono as IEntityMonoMoveableOffline);
                    }

                    // Skipped when no selected entity is movable, such as when only buildings are
                    // selected.
                    if (movingMonos.Count > 0)
                        EntityMonoMovableOffline.SetPathsForUnits(movingMonos, terrainHugHit.point);

                }
                else
                    World.MoveSelectedEntities(terrainHugHit.point);

                    
                //instantiate indicator of destination
                GameObject.Instantiate(RightClickFlag, terrainHugHit.point, Quaternion.identity);
                // The flag and the sound play even when no selected unit could actually move.
                GameAudio.PlaySound(GameAudio.CommandMove);

            }
            else if (Input.GetKeyDown(KeyCode.Mouse0) && GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)
            {
                // A left click on empty ground while the entity window is open closes it and
                // clears the selection. MainSelectedEntity is left as it was.
                GUIHandler.LWDisplay = LeftWindowDisplay.None;
                // Clears the existing dictionary in place instead of replacing it.
                SelectedEntities.Clear();
            }
        }
    }

    #endregion Click



    #region DragSelect

    /// <summary>
    /// Drives the drag box for the left button. A press records the origin, a release resolves the
    /// selection in OnMouseUp, and a held button updates the size and the normalised backupRect.
    /// The else-if chain handles only one of these per frame.
    /// </summary>
    private static void ProcessDragSelection()
    {        
        //not in the gui, or in a light command that doesnt need drag selection
        if (DragSelectEnabled)
        {
            // Only the press frame sets the origin, so the box stays anchored while the button is
            // held.
            if (Input.GetMouseButtonDown(0))
            {
                //record where the mouse is at first
                float Top = Screen.height - Input.mousePosition.y;
                
                //mouse origin                    
                marqueeOrigin = new Vector2(Input.mousePosition.x, Top);
            }        

            //if calling for mouse up, there was no drag, just a click
            else if (Input.GetMouseButtonUp(0))  
                OnMouseUp(EntityMonoHovered);
            

            //if there is dragging, there are two steps, it's getting the starting position, and then it needs to invert height to fit screen resolution.
            //if the marque rectangle's width is negative, the height and/or width need to be inverted manually
            else if (Input.GetMouseButton(0))
            {
                // Converts the cursor to top-down GUI y to match marqueeOrigin.
                float Top = Screen.height - Input.mousePosition.y;
                
                // Equals (mouse x − origin x, Top − origin y). For example, an origin of (100,
                // 200) with the cursor at x 60 and Top 260 gives (−40, 60).
                marqueeSize = new Vector2(Input.mousePosition.x - marqueeOrigin.x, (marqueeOrigin.y - Top) * -1);
                
                // Shifts a negative-width box left by its width. For example, marqueeRect (100,
                // 200, −40, 60) gives backupRect (60, 200, 40, 60). The else-if skips the height
                // case here when the width is negative, and that combination is handled two lines
                // down.
                if (marqueeRect.width < 0) backupRect = new Rect(marqueeRect.x - Math.Abs(marqueeRect.width), marqueeRect.y, Math.Abs(marqueeRect.width), marqueeRect.height); // If width is < 0
                else if (marqueeRect.height < 0) backupRect = new Rect(marqueeRect.x, marqueeRect.y - Math.Abs(marqueeRect.height), marqueeRect.width, Math.Abs(marqueeRect.height)); // If width is > 0 and height is < 0
                // When both sides are negative, this overwrites whatever the lines above produced.
                // When both are positive, backupRect keeps its previous value, whose size was
                // zeroed at the last release.
                if (marqueeRect.width < 0 && marqueeRect.height < 0) backupRect = new Rect(marqueeRect.x - Math.Abs(marqueeRect.width), marqueeRect.y - Math.Abs(marqueeRect.height), Math.Abs(marqueeRect.width), Math.Abs(marqueeRect.height)); // Both width and height are < 0                
            }
        }
    }

    /// <summary>
    /// Resolves a drag or click on left-button release. A release right after a double click is
    /// skipped, because ProcessClick already chose the selection. A box under 25 square pixels
    /// counts as a plain click, and a plain click released within 50 pixels of the screen bottom is
    /// ignored. A box with only one negative side has a negative area and also takes this click
    /// path.
    /// </summary>
    static void OnMouseUp(EntityMono EntityMonoHovered = null)
    {
        //if double clicking, exit method because it doesnt need dragging


        if (DoubleClicking) return;



        #region Just Clicking

        //if there is only a click, get all the entities clicked on.
        if (marqueeRect.width * marqueeRect.height < 25)
        {

            //if drag selecting under UI, exit method    
            if (Screen.height - Input.mousePosition.y < 50) return;
               
            
        }

        #endregion Just Clicking

        // A new dictionary on each release. On the no-Shift path it becomes SelectedEntities
        // itself.
        Dictionary<int, IEntity> potentialSelectedEntities = new Dictionary<int, IEntity>();
        // Inactive entities cannot be box-selected. Every entity must have a Mono for this filter
        // to evaluate.
        foreach (IEntity entity in World.Entities.Values.Where(e => e.Mono.gameObject.activeSelf))
        {                
            // Tests only the entity's pivot point, so a box covering part of a large model misses
            // it unless the pivot lies inside.
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(entity.Mono.transform.position);
            // Flips y into top-down GUI space so it can be compared with the marquee rectangles.
            Vector2 guiPoint = new Vector2(screenPoint.x, Screen.height - screenPoint.y);

            // marqueeRect catches boxes with positive sides, and backupRect catches those dragged
            // left or up.
            if (marqueeRect.Contains(guiPoint) || backupRect.Contains(guiPoint))                
                potentialSelectedEntities.Add(entity.ID, entity);
        }

        // When the box caught nothing, the hovered entity is used, so a plain click on a unit
        // still selects it.
        if (potentialSelectedEntities.Count == 0 && EntityMonoHovered != null)
            potentialSelectedEntities.Add(EntityMonoHovered.Entity.ID, EntityMonoHovered.Entity);

        // Holding either Shift key adds the caught entities to the current selection. Existing
        // entries are kept and duplicates are skipped.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            // ContainsKey is needed because Dictionary.Add would throw for an entity that is
            // already selected.
            foreach (var entity in potentialSelectedEntities.Values)
                if (!SelectedEntities.ContainsKey(entity.ID))
                    SelectedEntities.Add(entity.ID, entity);
        }
        else
        {
            //If no "Shift" is pressed  and there are entities that are clicked           
            if (potentialSelectedEntities.Count > 0) 
            {   
                //if only selected enemies, select just one of them
                if (potentialSelectedEntities.Values.All(e => !e.IsMine))
                {
                    // Foreign entities alone collapse to a single pick. A military one is
                    // preferred, otherwise the first the dictionary enumerates is taken.
                    IEntity entity;
                    
                    //but if there are military entities, select one of them first
                    if (potentialSelectedEntities.Values.Any(e => e is IMilitaryEntity))
                        entity = potentialSelectedEntities.Values.First(e => e is IMilitaryEntity);
                    else
                        entity = potentialSelectedEntities.Values.First();

                    // Reuses the candidate dictionary, emptied and refilled with just the pick.
                    potentialSelectedEntities.Clear();
                    // After this line, the candidate dictionary holds only the chosen entity.
                    potentialSelectedEntities.Add(entity.ID, entity);
                    // The assignment two lines below sets the same instance again.
                    SelectedEntities = potentialSelectedEntities;
                    // Within OnMouseUp, only this branch and the multi-military branch below
                    // assign MainSelectedEntity.
                    MainSelectedEntity = entity;
                }
            }


            // Also runs when nothing was caught, in which case the selection becomes an empty
            // dictionary.
            SelectedEntities = potentialSelectedEntities;
        }




        #region Determining Main Selected Entity

        // Pruning happens only with more than one military entity among several. Non-military and
        // foreign entities are then dropped. For example, three own tanks, one own building and
        // one enemy tank leave the three tanks. ToArray takes a snapshot first, because removing
        // from a dictionary while enumerating it throws.
        if (SelectedEntities.Count > 1)
        { 
            //units selected
            if (SelectedEntities.Values.Count(e => e is IMilitaryEntity) > 1)
            {
                //remove non-military and foreign entities
                foreach (IEntity entity in SelectedEntities.Values.Where(e => !(e is IMilitaryEntity) || !e.IsMine).ToArray())
                    SelectedEntities.Remove(entity.ID);

                // Online, the representative is the first survivor whose Mono is
                // EntityMonoMovableMilitary, otherwise simply the first survivor.
                if (!World.OfflineMode)
                {
                    //online
                    if (SelectedEntities.Values.Any(e => e.Mono is EntityMonoMovableMilitary))                    
                        MainSelectedEntity = SelectedEntities.Values.First(e => e.Mono is EntityMonoMovableMilitary);
                    else
                        MainSelectedEntity = SelectedEntities.Values.First();
                }
                    
                //offline
                else
                {
                    // Offline uses the same preference, but tests for the
                    // IEntityMonoMoveableOffline interface instead.
                    if (SelectedEntities.Values.Any(e => e.Mono is IEntityMonoMoveableOffline))
                        MainSelectedEntity = SelectedEntities.Values.First(e => e.Mono is IEntityMonoMoveableOffline);
                    else
                        MainSelectedEntity = SelectedEntities.Values.First();
                }
            }
        }

        #endregion Determining Main Selected Entity


        #region LWDisplay Management

        //meaning a unit was selected and there isn't an information window already opened
        if (SelectedEntities.Count > 0 && GUIHandler.LWDisplay == LeftWindowDisplay.None)
            GUIHandler.LWDisplay = LeftWindowDisplay.ViewingEntity;

        //no units selected and selected something previously
        else if (SelectedEntities.Count == 0)        
            if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity || GUIHandler.LWDisplay == LeftWindowDisplay.ViewingNaturalResource)
                GUIHandler.LWDisplay = LeftWindowDisplay.None;
        

        //otherwise do nothing

        #endregion LWDisplay Management

        //regardless, close the drag selection box
        marqueeRect.width = 0; marqueeRect.height = 0;
        // Only sizes are zeroed. A zero-width rectangle contains no point, so the next release
        // cannot reuse this box even though x and y remain.
        backupRect.width = 0; backupRect.height= 0;
        // Clears the drag size together with the rectangles.
        marqueeSize = Vector2.zero;
    }


    #endregion DragSelect
    #endregion Mouse Input Processing
    
    
    #region Keyboard Input Processing
    
    /// <summary>
    /// Per-frame entry point for the keyboard. Tab or Escape cancels first. Then, while chat is
    /// being typed, every other hotkey is suppressed. Q, E and R are also unit production keys, but
    /// the selection filters act only in the entity view, the market only with no window open and
    /// production only on the produce page. As a result, each key has at most one meaning in any
    /// window state.
    /// </summary>
    public static void ProcessKeyboardInput()
    {

        //mouse up
        if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Same reset as the end of OnMouseUp, which drops any half-drawn drag box.
            marqueeRect.width = 0; marqueeRect.height = 0;
            // Zeroing the size makes the backup rectangle contain no point.
            backupRect.width = 0; backupRect.height = 0;
            // Resets the drag size as well.
            marqueeSize = Vector2.zero;

            //close "viewing entity" gui (does nothing during constructing buildings or producing unit in gui)
            if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)
            {
                // Escape in the entity view closes it. Elsewhere, a remaining selection reopens
                // the entity view, and with no selection any other window, such as Market, closes.
                GUIHandler.LWDisplay = LeftWindowDisplay.None;
                SelectedEntities.Clear();
            }                            
            else if(SelectedEntities.Count > 0)
                GUIHandler.LWDisplay = LeftWindowDisplay.ViewingEntity;
            else if (SelectedEntities.Count == 0)
                GUIHandler.LWDisplay = LeftWindowDisplay.None;
            
            //so that cells of resources, construction, or production don't show while in mid construction, production, or gathering resources
            SelectedBuildingToConstructGameObject.SetActive(false);
            // Hides both previews. The construction preview shows again only when its setter runs,
            // and the production preview is replaced by a fresh active instance when its setter
            // runs.
            SelectedEntityToProduceGameObject.SetActive(false);



            //cancel chat typing
            if (GameChatBox.Typing)
                GameChatBox.Typing = false;
            // Chat returns to public mode on every Tab or Escape, typing or not.
            GameChatBox.ChatMode = ChatModes.Public;
        }

        // Stops letters and digits typed into chat from firing the hotkeys below.
        if (GameChatBox.Typing)
            return;
        
        //select all ground units
        if (Input.GetKeyDown(KeyCode.Q) && GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)
        {
            //if there are ground units in the selection, then select all ground units, else just remove helicopters
            if (SelectedEntities.Values.Any(e => e.TargetType == TargetTypes.Ground) && MainSelectedEntity.IsMine)
            {
                // Q keeps only ground units, but only if at least one is selected and
                // MainSelectedEntity, which must be non-null, is mine.
                List<IEntity> soldiers = new List<IEntity>();
                // Copies the matches out first, because clearing and refilling the dictionary
                // while enumerating it would throw.
                foreach (IEntity entity in SelectedEntities.Values)
                    if (entity.TargetType == TargetTypes.Ground)
                        soldiers.Add(entity);

                // Clears in place, keeping the same dictionary instance.
                SelectedEntities.Clear();

                // Puts back only the matching entities, under their IDs.
                foreach (IEntity soldier in soldiers)
                    SelectedEntities.Add(soldier.ID, soldier);

                // The any-ground check above guarantees an element for First.
                MainSelectedEntity = SelectedEntities.Values.First();
            }
        }
        //select all aircraft
        if (Input.GetKeyDown(KeyCode.E) && GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)
        {
            //if there are aircraft in the selection, then select all aircraft, else just remove ground 
            if (SelectedEntities.Values.Any(e => e.TargetType == TargetTypes.Air) && MainSelectedEntity.IsMine)
            {
                // E mirrors Q for air units.
                List<IEntity> helicopters = new List<IEntity>();
                // Same copy-first step as the ground filter.
                foreach (IEntity entity in SelectedEntities.Values)
                    if (entity.TargetType == TargetTypes.Air)
                        helicopters.Add(entity);

                // Same in-place clear as the ground filter.
                SelectedEntities.Clear();

                // Puts back only the air entities.
                foreach (IEntity helicopter in helicopters)
                    SelectedEntities.Add(helicopter.ID, helicopter);

                // Guaranteed non-empty by the any-air check.
                MainSelectedEntity = SelectedEntities.Values.First();

            }
        }




        //open market page
        if (Input.GetKeyDown("r") && GUIHandler.LWDisplay == LeftWindowDisplay.None)
            GUIHandler.LWDisplay = LeftWindowDisplay.Market;
        

        // Input.inputString holds this frame's typed characters. For example, "3" parses to 3,
        // while an empty string fails to parse and two digits in one frame, such as "12", fall
        // outside the 1 to 9 range.
        int number;
        
        //assign a selected entity groups
        if (int.TryParse(Input.inputString, out number) && number >= 1 && number <= 9 )
        {
            //make a new control group
            if (Input.GetKey(KeyCode.LeftControl))
            {
                // Only left Control assigns a group. The group gets a snapshot of the current
                // members, so later selection changes do not alter it.
                UnitControlGroups[number].Clear();
                // Writes into the group's own dictionary, separate from SelectedEntities.
                Dictionary<int, IEntity> controlGroup = UnitControlGroups[number];
                // Every selected entity is copied, foreign ones included.
                foreach (IEntity entity in SelectedEntities.Values) 
                    controlGroup.Add(entity.ID, entity);              
            }

            //select control group, but check if there are any meaningful entities
            else if (UnitControlGroups[number].Count > 0)
            {
                // Recalling a non-empty group replaces the selection with its members.
                SelectedEntities.Clear();
                // Copies the group's entries into the selection.
                foreach (IEntity entity in UnitControlGroups[number].Values)
                    SelectedEntities.Add(entity.ID, entity);
                // Pressing the same number twice in a row also focuses the camera. For example, 3
                // then 3 finds SelectedControlGroupNumber already at 3 on the second press.
                MainSelectedEntity = SelectedEntities.Values.First();

                //show relevant information window
                GUIHandler.LWDisplay = LeftWindowDisplay.ViewingEntity;

                //if clicked on control group a second time, focus camera on it
                if (number == SelectedControlGroupNumber)
                    CameraController.FocusPosition(MainSelectedEntity.Position);


                //record number as it was last selected
                SelectedControlGroupNumber = number;
            }




        }
 

        //Entity action hotkeys
        if (MainSelectedEntity != null && MainSelectedEntity.EntityActions != null && MainSelectedEntity.IsMine && GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity)        
            foreach (EntityAction entityAction in MainSelectedEntity.EntityActions)
                if (Input.GetKeyDown(entityAction.Hotkey))                
                    entityAction.Action();                            
        

        // On the construct page, a Building prototype whose ProduceHotkey is down is selected
        // through the setter. If two share a key, the one enumerated last wins.
        if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingConstructBuilding)          
            foreach (Building building in Entity.Prototypes.Values.Where(e => e is Building).Select(b => b as Building))
                if (Input.GetKeyDown(building.ProduceHotkey))
                    SelectedBuildingToConstruct = building;                    
        


        // On the produce page, each prototype passing the MilitaryEntity test is cast in the loop
        // header, and a pressed ProduceHotkey selects it.
        if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingProduceUnit)
            foreach (MilitaryEntity entity in Entity.Prototypes.Values.Where(e => e is MilitaryEntity))
                if (Input.GetKeyDown(entity.ProduceHotkey))
                    SelectedEntityToProduce = entity;

        

        //toggle building page
        if (Input.GetKeyDown("f"))
            if (GUIHandler.LWDisplay != LeftWindowDisplay.ViewingConstructBuilding)
                GUIHandler.LWDisplay = LeftWindowDisplay.ViewingConstructBuilding;
            else
                GUIHandler.LWDisplay = LeftWindowDisplay.None;

        //toggle unit page
        if (Input.GetKeyDown("c"))
            if(GUIHandler.LWDisplay != LeftWindowDisplay.ViewingProduceUnit)
                GUIHandler.LWDisplay = LeftWindowDisplay.ViewingProduceUnit;
            else
                GUIHandler.LWDisplay = LeftWindowDisplay.None;            
    }
        
    #endregion Keyboard Input Processing




    #region Loading Resources
    
                
    /// <summary>
    /// Fills the static tables shared by GUIHandler, Entity, MilitaryBuilding and this class from
    /// Resources paths. Resources.Load returns null for a missing path and an as-cast yields null
    /// on a type mismatch, so a bad path surfaces later as null. Type IDs 0 to 6 are units and 7 to
    /// 10 are buildings, used consistently across the prefab, icon and prototype tables. The final
    /// selection setters must come last, after the tables they index exist.
    /// </summary>
    public static void LoadResources()
    {
        // Cursor overlays: a green arrow and a red arrow.
        GUIHandler.CursorAdditionGreenMoveArrow = Resources.Load("TexturesMaterials/CursorAdditionGreenArrow") as Texture2D;
        // Red arrow overlay, stored as CursorAdditionRedAttackArrow.
        GUIHandler.CursorAdditionRedAttackArrow = Resources.Load("TexturesMaterials/CursorAdditionRedArrow") as Texture2D;

        // Texture stored as GUIHandler.MinimapCameraTexture.
        GUIHandler.MinimapCameraTexture = Resources.Load("Minimap/Camera") as Texture2D;

        // Effect prefabs are only stored here, not instantiated.
        Entity.ConstructionSFX = (Resources.Load("SFX/BuildingConstructedSFX") as GameObject);
        // Stored on Entity as EntityProducedSFX.
        Entity.EntityProducedSFX = (Resources.Load("SFX/EntityProducedSFX") as GameObject);

        // Default effect prefab stored for entity destruction.
        Entity.DefaultMonoEntityDestructionEffect = (Resources.Load("SFX/Explosions/DefaultMonoDestructionEffect") as GameObject);



        // Online prefabs keyed by type ID. Initializer order does not matter (8 and 9 are listed
        // swapped). The SelectedEntityToProduce setter reads this table in both modes.
        Entity.EntityMonoPrefabs = new Dictionary<int, GameObject>()
        {
            { 0, (Resources.Load("Monos/Online/Helicopters/EntityScoutHelicopter") as GameObject) },
            { 1, (Resources.Load("Monos/Online/EntityTigerTank") as GameObject)},
            { 2, (Resources.Load("Monos/Online/EntityAnnihilatorTank") as GameObject)},
            { 3, (Resources.Load("Monos/Online/EntityMobileArtillery") as GameObject)},
            { 4, (Resources.Load("Monos/Online/Helicopters/EntityApacheHelicopter") as GameObject)},
            { 5, (Resources.Load("Monos/Online/EntityFighterJet") as GameObject) },
            { 6, (Resources.Load("Monos/Online/EntityStealthBomber") as GameObject)},

            { 7, (Resources.Load("Monos/Online/BuildingTankBuster") as GameObject)},
            { 9, (Resources.Load("Monos/Online/BuildingFlakCannon") as GameObject)},
            { 8, (Resources.Load("Monos/Online/BuildingArtillery") as GameObject)},

            { 10, (Resources.Load("Monos/Online/BuildingAircraftDestroyer") as GameObject)}
        };


        // Offline counterparts under the same keys.
        Entity.EntityMonoOfflinePrefabs = new Dictionary<int, GameObject>()
        {
            { 0, (Resources.Load("Monos/Offline/Helicopters/EntityScoutHelicopter") as GameObject) },
            { 1, (Resources.Load("Monos/Offline/EntityTigerTank") as GameObject)},
            { 2, (Resources.Load("Monos/Offline/EntityAnnihilatorTank") as GameObject)},
            { 3, (Resources.Load("Monos/Offline/EntityMobileArtillery") as GameObject)},
            { 4, (Resources.Load("Monos/Offline/Helicopters/EntityApacheHelicopter") as GameObject)},
            { 5, (Resources.Load("Monos/Offline/EntityFighterJet") as GameObject) },
            { 6, (Resources.Load("Monos/Offline/EntityStealthBomber") as GameObject)},

            { 7, (Resources.Load("Monos/Offline/BuildingTankBuster") as GameObject)},
            { 9, (Resources.Load("Monos/Offline/BuildingFlakCannon") as GameObject)},
            { 8, (Resources.Load("Monos/Offline/BuildingArtillery") as GameObject)},

            { 10, (Resources.Load("Monos/Offline/BuildingAircraftDestroyer") as GameObject)}           
        };




        // One minimap image per MapType.
        GUIHandler.MinimapTextures = new Dictionary<MapType, Texture2D>
        {
            {MapType.Atlantis, Resources.Load("Minimap/Atlantis") as Texture2D},
            {MapType.Camelot, Resources.Load("Minimap/Camelot") as Texture2D}
        };

        // Twelve icons, one for each pairing of four icon types with three colors. Red, green and
        // yellow load the enemy, mine and ally assets.
        GUIHandler.MinimapEntityIcons = new Dictionary<EntityTextureKey, Texture2D>
        {
            {new EntityTextureKey( EntityIconTypes.AirUnit, EntityIconColors.Red), Resources.Load("Minimap/UnitHelicopterEnemy") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.AirUnit, EntityIconColors.Green), Resources.Load("Minimap/UnitHelicopterMine") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.AirUnit, EntityIconColors.Yellow), Resources.Load("Minimap/UnitHelicopterAlly") as Texture2D},

            {new EntityTextureKey( EntityIconTypes.Building, EntityIconColors.Red), Resources.Load("Minimap/RedDiamond") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.Building, EntityIconColors.Green), Resources.Load("Minimap/GreenDiamond") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.Building, EntityIconColors.Yellow), Resources.Load("Minimap/YellowDiamond") as Texture2D},

            {new EntityTextureKey( EntityIconTypes.MilitaryBuilding, EntityIconColors.Red), Resources.Load("Minimap/DefenseEnemy") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.MilitaryBuilding, EntityIconColors.Green), Resources.Load("Minimap/DefenseMine") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.MilitaryBuilding, EntityIconColors.Yellow), Resources.Load("Minimap/DefenseAlly") as Texture2D},

            {new EntityTextureKey( EntityIconTypes.GroundUnit, EntityIconColors.Red), Resources.Load("Minimap/UnitTankEnemy") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.GroundUnit, EntityIconColors.Green), Resources.Load("Minimap/UnitTankMine") as Texture2D},
            {new EntityTextureKey( EntityIconTypes.GroundUnit, EntityIconColors.Yellow), Resources.Load("Minimap/UnitTankAlly") as Texture2D}            
        };
        // Holds a single entry, so the indexer throws KeyNotFoundException for any ResourceTypes
        // value other than GoldDeposit.
        GUIHandler.MinimapResourceIcons = new Dictionary<ResourceTypes, Texture2D>
        {
            {ResourceTypes.GoldDeposit, Resources.Load("Minimap/ResourceSodiumNitrate") as Texture2D}           
        };


        // Thirteen textures keyed by coin amount from 3 to 1,000,000. Larger amounts map to
        // lower-numbered asset names.
        GUIHandler.CoinTexturesByCoinAmount = new Dictionary<int, Texture2D>
        {
            {3,         (Texture2D) Resources.Load("TexturesMaterials/coins12")},
            {8,         (Texture2D) Resources.Load("TexturesMaterials/coins11")},
            {50,        (Texture2D) Resources.Load("TexturesMaterials/coins10")},
            {250,       (Texture2D) Resources.Load("TexturesMaterials/coins9")},
            {750,       (Texture2D) Resources.Load("TexturesMaterials/coins8")},
            {2500,      (Texture2D) Resources.Load("TexturesMaterials/coins7")},
            {7500,      (Texture2D) Resources.Load("TexturesMaterials/coins6")},
            {12500,     (Texture2D) Resources.Load("TexturesMaterials/coins5")},
            {25000,     (Texture2D) Resources.Load("TexturesMaterials/coins4")},
            {75000,     (Texture2D) Resources.Load("TexturesMaterials/coins3")},
            {100000,    (Texture2D) Resources.Load("TexturesMaterials/coins2")},
            {500000,    (Texture2D) Resources.Load("TexturesMaterials/coins1")},
            {1000000,   (Texture2D) Resources.Load("TexturesMaterials/coins")}
        };
            
        
        // Loaded for building visibility options        
        Entity.EntityMonoGameObjects = new Dictionary<int, GameObject>
        {            
            {7 , GameObject.Instantiate(Resources.Load("Monos/Online/BuildingTankBuster") as GameObject) as GameObject },
            {9 , GameObject.Instantiate(Resources.Load("Monos/Online/BuildingFlakCannon") as GameObject) as GameObject },
            {8 , GameObject.Instantiate(Resources.Load("Monos/Online/BuildingArtillery") as GameObject) as GameObject },
            {10 , GameObject.Instantiate(Resources.Load("Monos/Online/BuildingAircraftDestroyer") as GameObject) as GameObject }            
        };

        //icon for the owner of entity
        GUIHandler.OwnerIconGlowTexture = Resources.Load("TexturesMaterials/OwnerIconGlow") as Texture2D;


        //action buttons
        GUIHandler.BuildButton = Resources.Load("TexturesMaterials/hammer") as Texture2D;
        GUIHandler.ProduceButton = Resources.Load("TexturesMaterials/gears") as Texture2D;



        // Owner icons for six button colors.
        GUIHandler.OwnerIconTextures = new Dictionary<ButtonColors, Texture2D>
        {
            {ButtonColors.Magenta, Resources.Load("TexturesMaterials/OwnerIconMagenta") as Texture2D},
            {ButtonColors.Pink, Resources.Load("TexturesMaterials/OwnerIconPink") as Texture2D},
            {ButtonColors.Orange, Resources.Load("TexturesMaterials/OwnerIconOrange") as Texture2D},
            {ButtonColors.Blue, Resources.Load("TexturesMaterials/OwnerIconBlue") as Texture2D},
            {ButtonColors.Yellow, Resources.Load("TexturesMaterials/OwnerIconYellow") as Texture2D},
            {ButtonColors.Green, Resources.Load("TexturesMaterials/OwnerIconGreen") as Texture2D}
        };

        // Badge icons keyed by the same type IDs 0 to 10 as the prototypes.
        Entity.Textures = new Dictionary<int, Texture2D>
        {
            {2,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconannihilatortank") as Texture2D},
            {0,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconscouthelicopter") as Texture2D},
            {3,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconmobileartillery") as Texture2D},
            {1,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/icontank") as Texture2D},
            {4,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconapachehelicopter") as Texture2D},
            {5,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconfighterjet") as Texture2D},
            {6,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconstealthbomber") as Texture2D},
            {7,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/icontankbuster") as Texture2D},
            {8,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconartillery") as Texture2D},
            {9,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconflakcannon") as Texture2D},
            {10,     Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/iconaircraftdestroyer") as Texture2D},

        };

        // Building types 7 to 10 use parameterless constructors, and unit types 0 to 6 receive
        // their values explicitly. Dictionary.Add throws on a repeated ID, so each type is defined
        // once.
        Dictionary<int, IEntity> prototypes = new Dictionary<int, IEntity>();
        prototypes.Add(7, new GroundDefender());
        prototypes.Add(8, new SuperGroundDefender());
        prototypes.Add(9, new AirDefender());
        prototypes.Add(10, new SuperAirDefender());

        //Entity Unit Infos
        prototypes.Add(0, new MilitaryEntity(0, "Scout Helicopter", new Money(15000), new TargetTypes[] { TargetTypes.Ground, TargetTypes.Air }, 1, 1000, 50, 2500, TargetTypes.Air, KeyCode.X, ( Rank.Ranks[RankTypes.Novice])));
        // Each unit gets its ID, name, Money cost, a TargetTypes array, numeric values, a single
        // TargetTypes value, a KeyCode and a rank. The unit KeyCodes X, Q, E, R, Z, V and G are
        // all distinct.
        prototypes.Add(1, new MilitaryEntity( 1, "Tiger Tank", new Money(7500), new TargetTypes[] {TargetTypes.Ground}, 2, 1500, 50, 3000, TargetTypes.Ground, KeyCode.Q, (Rank.Ranks[RankTypes.Novice])));
        prototypes.Add(2, new MilitaryEntity(2, "Annihilator Tank", new Money(15000), new TargetTypes[] {TargetTypes.Ground}, 1, 2000, 50, 4000, TargetTypes.Ground, KeyCode.E, (Rank.Ranks[RankTypes.Master])));
        prototypes.Add(3, new MilitaryEntity(3, "Mobile Artillery", new Money(30000), new TargetTypes[] { TargetTypes.Ground }, 3, 4000, 90, 6000, TargetTypes.Ground, KeyCode.R, (Rank.Ranks[RankTypes.GrandMaster])));
        prototypes.Add(4, new MilitaryEntity(4, "Apache Helicopter", new Money(30000), new TargetTypes[] { TargetTypes.Ground }, 1, 3000, 75, 6000, TargetTypes.Air, KeyCode.Z, ( Rank.Ranks[RankTypes.Master])));
        prototypes.Add(5, new MilitaryEntity(5, "Fighter Jet", new Money( 37500), new TargetTypes[] { TargetTypes.Air }, 3, 5000, 75, 6000, TargetTypes.Air, KeyCode.V, ( Rank.Ranks[RankTypes.Novice])));
        prototypes.Add(6, new MilitaryEntity(6, "Stealth Fighter", new Money(55000), new TargetTypes[] { TargetTypes.Air, TargetTypes.Ground }, 2, 6000, 80, 7500, TargetTypes.Air, KeyCode.G, (Rank.Ranks[RankTypes.GrandMaster])));

        // Published only after all eleven prototypes are added.
        Entity.Prototypes = prototypes;
             
        // Stored as GUIHandler.GoldMineIcon.
        GUIHandler.GoldMineIcon = Resources.Load("TexturesMaterials/CommodityBuildingBadgeEntity/CommodityMoney") as Texture2D;



        // Smoke prefab used by offline production.
        ReinforcementSmoke = Resources.Load("ReinforcementSmoke") as GameObject;
        // Template for the range indicator instance created on the next line.
        DistanceIndicator = Resources.Load("DistanceIndicator/DistanceIndicator") as GameObject;
        // A single shared range indicator, which the SelectedBuildingToConstruct setter moves
        // between previews.
        MilitaryBuilding.ShootingRangeIndicatorForConstruction = GameObject.Instantiate(DistanceIndicator, new Vector3(), Quaternion.identity) as GameObject;
        // Hidden until a military building is chosen for construction.
        MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.enabled = false;
        // Flag prefab marking move destinations.
        RightClickFlag = Resources.Load("RightClickFlag") as GameObject;


        //cursors
        GUIHandler.CursorDefault = Resources.Load("Cursors/cur") as Texture2D;
        // Cursor textures: CursorDefault and CursorYellow.
        GUIHandler.CursorYellow = Resources.Load("Cursors/curYellow") as Texture2D;
        
        //temporary variable initialization
        SelectedBuildingToConstructGameObject = Entity.EntityMonoGameObjects.Values.First();
        // SelectedBuildingToConstructGameObject is seeded on the line above because this setter
        // calls SetActive on the current preview before swapping. The first Building prototype in
        // enumeration order becomes the initial choice.
        SelectedBuildingToConstruct = Entity.Prototypes.Values.First(e => e is Building) as Building;
        // Creates the first production preview through the setter. The previous preview field is
        // still null at this point.
        SelectedEntityToProduce = Entity.Prototypes.Values.First(e => e is MilitaryEntity) as MilitaryEntity;
        // A direct cast throws InvalidCastException when the asset is not a Texture2D, unlike the
        // as-casts above, which yield null.
        GUIHandler.CoinsTexture = (Texture2D)Resources.Load("coins");

        
        // Store items load last, after the entity prototypes and textures exist.
        Store.LoadStoreItems();
    }


    #endregion Loading Resources
}
