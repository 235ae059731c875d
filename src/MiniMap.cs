/*
 * Builds a minimap from copies of one tile prefab placed on a grid under this object. Start sizes
 * two grids to the map, computes centring offsets and reads the map state. It then lays static
 * layers (walls, stairs, doors, merchant) into tiles and dynamic layers (keys, items, enemies)
 * into objects, plus one player marker. UpdateMiniMap reads the state again, destroys the dynamic
 * tiles and redraws them and the player, leaving static tiles as they are. Item and enemy sprites
 * are loaded from Resources on first need and matched by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour
{
    public GameObject miniMapTilePrefab;
    public Sprite gateSprite;
    public Sprite doorsSprite;
    public Sprite playerSprite;
    public Sprite merchantSprite;

    public Map map;
    public Transform player;

    /// <summary>
    /// Static tiles by map cell; a later layer re-sprites the tile already at a cell rather than
    /// adding one.
    /// </summary>
    GameObject[,] tiles;
    /// <summary>
    /// Dynamic tiles by map cell, destroyed and refilled by UpdateMiniMap.
    /// </summary>
    GameObject[,] objects; 

    /// <summary>
    /// One player marker, made once and moved on each update.
    /// </summary>
    private GameObject minimapPlayer;
    private Sprite[] inventorySprites;
    private Sprite[] enemySprites;
    /// <summary>
    /// Half the full minimap size on each axis. It is subtracted from x and added to y, so cell (0,
    /// 0) sits at the top left and the grid is centred on this object.
    /// </summary>
    private float _xOffset;
    private float _yOffset;
    private MapState mapState;

    public void Start()
    {
        // Order matters: the arrays and offsets must exist before any tile is placed, and mapState
        // before the state-based layers read it. Walls come first, so entry points and doors at a
        // wall cell reuse and re-sprite that tile.
        CreateEmptyTilesAndObjectsTable();
        UpdateOffsets();
        UpdateMapState();
        LoadWalls();
        LoadEntryPoints();
        LoadDoors();
        LoadMerchant();
        LoadKeysMapState();
        LoadItemsMapState();
        LoadEnemiesMapState();
        LoadPlayer();
    }

    private void UpdateMapState()
    {
        mapState = map.GetState();
    }

    private void UpdateOffsets()
    {
        // Example: a 10-unit tile on a map 20 wide gives an x offset of 100, so column 0 sits at
        // -100 and column 19 at 90.
        _xOffset = (miniMapTilePrefab.GetComponent<RectTransform>().sizeDelta.x * map.width) / 2;
        _yOffset = (miniMapTilePrefab.GetComponent<RectTransform>().sizeDelta.y * map.height) / 2;
    }

    private void CreateEmptyTilesAndObjectsTable()
    {
        // Made only when missing, sized from the map's width and height at that moment.
        if (tiles == null)
        {
            tiles = new GameObject[map.width, map.height];
        }

        if (objects == null)
        {
            objects = new GameObject[map.width, map.height];
        }
    }

    public void UpdateMiniMap()
    {
        UpdateMapState();
        ClearAllObjects();
        LoadKeysMapState();
        LoadItemsMapState();
        LoadEnemiesMapState();
        LoadPlayer();
    }

    private void LoadWalls()
    {
        for (int i = 0; i < map.width; i++)
        {
            for (int j = 0; j < map.height; j++)
            {
                if (map.walls[i, j])
                {
                    // A tile already stored for this cell is reused instead of creating a second
                    // one.
                    GameObject go = tiles[i, j] ?? Instantiate(miniMapTilePrefab);
                    go.transform.SetParent(transform);
                    RectTransform rectTransform = go.GetComponent<RectTransform>();
                    // Rows run downwards: j is negated, so a larger j gives a lower position.
                    rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * i) - _xOffset,
                        (rectTransform.sizeDelta.y * -j) + _yOffset);
                    go.transform.localScale = Vector3.one;
                    tiles[i, j] = go;
                }
            }
        }
    }

    private void LoadMerchant()
    {
        var merchantGo = GameObject.FindGameObjectWithTag("Merchant");
        if (merchantGo != null)
        {
            GameObject go = Instantiate(miniMapTilePrefab);
            go.transform.SetParent(transform);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            go.GetComponent<Image>().sprite = merchantSprite;
            go.GetComponent<Image>().color = Color.white;
            // Placed from the merchant's world position truncated to whole units and shifted half
            // a tile right; y is used as is, not negated like grid rows.
            rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * (int)merchantGo.transform.position.x) - _xOffset + rectTransform.sizeDelta.x / 2,
                (rectTransform.sizeDelta.y * (int)merchantGo.transform.position.y) + _yOffset);
            go.transform.localScale = Vector3.one;
            go.transform.localScale = new Vector3(2, 1, 1);
            go.name = "miniMapMerchant";
        }
    }

    private void LoadEntryPoints()
    {
        for (int i = 0; i < map.width; i++)
        {
            for (int j = 0; j < map.height; j++)
            {
                // Only cells with a name are checked; "stairs_up" and "stairs_down" both get the
                // gate sprite.
                if (map.resourceNames[i, j] != null)
                {
                    if (map.resourceNames[i, j] == "stairs_up" || map.resourceNames[i, j] == "stairs_down")
                    {
                        GameObject go = tiles[i, j] ?? Instantiate(miniMapTilePrefab);
                        go.transform.SetParent(transform);
                        RectTransform rectTransform = go.GetComponent<RectTransform>();
                        go.GetComponent<Image>().sprite = gateSprite;
                        rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * i) - _xOffset,
                            (rectTransform.sizeDelta.y * -j) + _yOffset);
                        go.transform.localScale = Vector3.one;
                        go.name = "miniMapGate";
                        tiles[i, j] = go;
                    }
                }
            }
        }
    }

    private void LoadDoors()
    {
        for (int i = 0; i < map.width; i++)
        {
            for (int j = 0; j < map.height; j++)
            {
                if (map.resourceNames[i, j] != null)
                {
                    // Any name beginning with "door" gets the doors sprite.
                    if (map.resourceNames[i, j].StartsWith("door"))
                    {
                        GameObject go = tiles[i, j] ?? Instantiate(miniMapTilePrefab);
                        go.transform.SetParent(transform);
                        RectTransform rectTransform = go.GetComponent<RectTransform>();
                        go.GetComponent<Image>().sprite = doorsSprite;
                        rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * i) - _xOffset,
                            (rectTransform.sizeDelta.y * -j) + _yOffset);
                        go.transform.localScale = Vector3.one;
                        go.name = "miniMapDoors";
                        tiles[i, j] = go;
                    }
                }
            }
        }
    }

    private void LoadPlayer()
    {
        // The Player-tagged object is looked up again on every call and must exist.
        player = GameObject.FindWithTag("Player").transform;
        GameObject go = minimapPlayer ?? Instantiate(miniMapTilePrefab);
        go.transform.SetParent(transform);
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        go.GetComponent<Image>().sprite = playerSprite;
        go.GetComponent<Image>().color = Color.white;
        // Like the merchant, the marker comes from truncated world coordinates with y used as is;
        // for example, x 3.7 gives column 3.
        rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * (int)player.position.x) - _xOffset,
            (rectTransform.sizeDelta.y * (int)player.position.y) + _yOffset);
        go.transform.localScale = Vector3.one;
        go.name = "miniMapPlayer";
        minimapPlayer = go;
    }

    private void LoadKeysMapState()
    {
        if (inventorySprites == null)
        {
            LoadInventorySprites();
        }


        // Each state object's position is used to read the map's resource name at that cell; only
        // names starting with "key" are drawn here.
        foreach (var resource in mapState.Objects)
        {
            var x = resource.PositionX;
            var y = resource.PositionY;

            if (map.resourceNames[x, y] != null)
            {
                if (map.resourceNames[x, y].StartsWith("key"))
                {
                    // Each object gets a tile of its own, so clearing objects leaves the static
                    // tile at this cell in place.
                    GameObject go = Instantiate(miniMapTilePrefab);
                    go.transform.SetParent(transform);
                    RectTransform rectTransform = go.GetComponent<RectTransform>();
                    // Chosen by matching the resource name against the loaded inventory sprites;
                    // with no match FirstOrDefault gives null and the Image has no sprite.
                    go.GetComponent<Image>().sprite = inventorySprites.FirstOrDefault(inv => inv.name == map.resourceNames[x, y]);
                    go.GetComponent<Image>().color = Color.white;
                    rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * x) - _xOffset,
                        (rectTransform.sizeDelta.y * -y) + _yOffset);
                    go.transform.localScale = Vector3.one;
                    go.name = map.resourceNames[x, y];
                    objects[x, y] = go;
                }
            }
        }
    }

    private void LoadItemsMapState()
    {
        if (inventorySprites == null)
        {
            LoadInventorySprites();
        }


        foreach (var resource in mapState.Objects)
        {
            var x = resource.PositionX;
            var y = resource.PositionY;

            if (map.resourceNames[x, y] != null)
            {
                // Same path as keys, for names starting with "inv".
                if (map.resourceNames[x, y].StartsWith("inv"))
                {
                    GameObject go = Instantiate(miniMapTilePrefab);
                    go.transform.SetParent(transform);
                    RectTransform rectTransform = go.GetComponent<RectTransform>();
                    go.GetComponent<Image>().sprite = inventorySprites.FirstOrDefault(inv => inv.name == map.resourceNames[x, y]);
                    go.GetComponent<Image>().color = Color.white;
                    rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * x) - _xOffset,
                        (rectTransform.sizeDelta.y * -y) + _yOffset);
                    go.transform.localScale = Vector3.one;
                    go.name = map.resourceNames[x, y];
                    objects[x, y] = go;
                }
            }
        }
    }

    private void LoadEnemiesMapState()
    {
        if (enemySprites == null)
        {
            LoadEnemySprites();
        }


        foreach (var resource in mapState.Objects)
        {
            var x = resource.PositionX;
            var y = resource.PositionY;

            if (resource != null)
            {
                // Enemies are matched, drawn and named on the state object's own name.
                if (resource.Name.StartsWith("enemy"))
                {
                    GameObject go = Instantiate(miniMapTilePrefab);
                    go.transform.SetParent(transform);
                    RectTransform rectTransform = go.GetComponent<RectTransform>();
                    go.GetComponent<Image>().sprite = enemySprites.FirstOrDefault(enemy => enemy.name == resource.Name);
                    go.GetComponent<Image>().color = Color.white;
                    rectTransform.anchoredPosition = new Vector2((rectTransform.sizeDelta.x * x) - _xOffset,
                        (rectTransform.sizeDelta.y * -y) + _yOffset);
                    go.transform.localScale = Vector3.one;
                    go.name = resource.Name;
                    objects[x, y] = go;
                }
            }
        }
    }

    /// <summary>
    /// Destroys the objects but leaves the references in the array; the static tiles stay.
    /// </summary>
    private void ClearAllObjects()
    {
        for (int i = 0; i < map.width; i++)
        {
            for (int j = 0; j < map.height; j++)
            {
                if (objects[i, j] != null)
                {
                    Destroy(objects[i, j]);
                }
            }
        }
    }

    private void LoadEnemySprites()
    {
        // LoadAll returns every Sprite under a Resources "enemies" folder; the array is kept, so
        // later updates skip the load.
        enemySprites = Resources.LoadAll<Sprite>("enemies");
    }

    private void LoadInventorySprites()
    {
        inventorySprites = Resources.LoadAll<Sprite>("inventory");
    }
}
