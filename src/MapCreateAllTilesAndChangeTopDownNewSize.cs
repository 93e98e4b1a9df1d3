/*
 * Builds a random top-down map on the master client and spawns it over the network. Update runs
 * the build once, while mapCreated is still false. BuildMapInt walks from the centre cell of the
 * square mapInt grid in random steps and shapes. GroundExists marks each new cell as ground and
 * may spawn a pickup, enemy or obstacle there, and it shares the counter field with BuildMapInt as
 * the running count of ground cells. InstantiateAllTiles then scans the finished grid: it places a
 * ground tile on each ground cell and lets InstantiateNotTileGround choose a wall piece for the
 * empty cells. A grid index maps to world space as (index - fatorCorrecao) times the horizontal or
 * vertical offset, so the centre cell lands at the origin.
 */
using UnityEngine;
using System;

public class MapCreateAllTilesAndChangeTopDownNewSize : MonoBehaviour
{

    /// <summary>
    /// Set before the build runs, so Update builds at most once; setting it true in the Inspector
    /// skips the build entirely.
    /// </summary>
    public bool mapCreated;

    public int tileSize=64;
    /// <summary>
    /// Target count of ground cells, the centre cell included; GroundExists also divides it to
    /// space out pickups.
    /// </summary>
    public int numberOfGroundTilesToSpawn = 4;
    /// <summary>
    /// Side length of the square grid. Only indices 1 to mapWidth - 2 can become ground, so a width
    /// of 141 leaves 139 usable cells per axis.
    /// </summary>
    public int mapWidth=141;
    private int[,] mapInt;
    /// <summary>
    /// Exclusive upper bound of the integer Random.Range, so the walk draws shapes 1 to 11, one for
    /// each case in BuildMapInt.
    /// </summary>
    private int MaxRandomOptionRange = 12;
    /// <summary>
    /// Start cell of the walk, set to the centre in Start. BuildMapInt takes parameters with the
    /// same names and moves only those, so these fields stay at the centre.
    /// </summary>
    private int indexX, indexY;
    /// <summary>
    /// Number of ground cells marked so far. BuildMapInt counts the first one and GroundExists
    /// counts each new one after it. The pickup, enemy and obstacle rules all read this value, so
    /// what spawns on a cell depends on the order in which cells are marked.
    /// </summary>
    public int counter = 0;
    /// <summary>
    /// Index of the centre cell: (141 - 1) / 2 = 70. For an even width the integer division rounds
    /// down, so 140 gives 69.
    /// </summary>
    public int fatorCorrecao;

    /// <summary>
    /// World-space distance between neighbouring cells on each axis; every tile and spawn position
    /// is a multiple of these measured from the centre.
    /// </summary>
    public float OffsetHorizontal = 2.56f;
    public float OffsetVertical = 2.56f;

    /// <summary>
    /// When true, GroundExists still marks and counts cells but spawns no pickups, enemies or
    /// obstacles.
    /// </summary>
    public bool generateOnlyMap = false;
    /// <summary>
    /// Raised by SpawnEnemy and handed to EnemyManager once the build finishes.
    /// </summary>
    private int totalCreatedEnemies = 0;

    // ALL TILES
    public GameObject tileTranspCollider;
    public GameObject[] tileBottom;
    public GameObject tileTop;
    public GameObject[] tileGround;
    // partes esquerda direita das frentes dos parapetos
    public GameObject tileRight;
    public GameObject tileLeft;
    // pontas superiores
    public GameObject tileCornerTopRight;
    public GameObject tileCornerTopLeft;
    // as de baixo, que foram "recortadas"
    public GameObject tileCornerBottomRight;
    public GameObject tileCornerBottomLeft;


    // pikups
    public int totalPickupWeaponsToSpawn;
    /// <summary>
    /// Prefabs chosen at random by SpawnPickupWeapon. totalPickupWeaponsToSpawn sets how many
    /// evenly spaced pickups GroundExists places, in addition to the one on the third cell.
    /// </summary>
    public GameObject[] pickupWeapons;

    // enemies
    public int enemyProbabillity;
    /// <summary>
    /// Prefabs chosen by SpawnEnemy. enemyProbabillity is a percent chance against a roll of 0 to
    /// 99: 30 lets 30 of the 100 values spawn, 0 never spawns and 100 always does once the counter
    /// rule allows it.
    /// </summary>
    public GameObject[] enemies;

    // obstacles
    public int obstaclesProbabillity;
    /// <summary>
    /// Prefabs chosen by SpawnObstacle; obstaclesProbabillity works like the enemy chance and is
    /// tested against the same roll.
    /// </summary>
    public GameObject[] obstacles;

    // Use this for initialization
    void Start()
    {

        // Start runs before the first Update, so the centre index is ready before the build, which
        // uses it for every world position.
        fatorCorrecao = (mapWidth - 1) / 2;

        indexX = fatorCorrecao;
        indexY = fatorCorrecao;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the master client builds, and every tile and spawn is created as a Photon scene
        // object.
        if (!mapCreated && PhotonNetwork.isMasterClient)
        {
            mapCreated = true;
            BuilMap();

            // Called after BuilMap, so the count includes every enemy spawned during the walk.
            EnemyManager.Instance.SetTotalCreatedEnemies(totalCreatedEnemies);
        }
    }

    public void BuilMap()
    {
        // The grid must be complete before InstantiateAllTiles scans it, because each wall piece
        // depends on the neighbouring ground.
        BuildMapInt(numberOfGroundTilesToSpawn, indexX, indexY);
        InstantiateAllTiles();
    }

    // primeiro monta a matrix (MapInt) baseado no numero de tiles
    // generate each step hard part
    private void BuildMapInt(int numberOfGroundTilesToSpawn, int indexX, int indexY)
    {
        // A fresh all-zero grid on each call; 0 is empty and 1 is ground.
        mapInt = new int[mapWidth, mapWidth];

        mapInt[indexX, indexY] = 1;
        // The start cell is marked here and not through GroundExists, so it counts toward the
        // target but never gets a spawn.
        counter++;

        // Only newly marked cells raise the counter, so steps over existing ground keep the loop
        // going. The test runs only between passes, so a multi-cell shape can overshoot: at
        // counter 3 of 4, a three-cell run over new ground ends at 6.
        while (counter < numberOfGroundTilesToSpawn)
        {
            // Shapes 1 to 4 are single steps, 5 to 8 are straight runs of rndStep cells, and 9 to
            // 11 are U-turns that go out rndStep cells, step sideways once and come back.
            int rndNumber = UnityEngine.Random.Range(1, MaxRandomOptionRange);
            // Run length of 1 to 3, since the integer Range excludes its upper bound.
            int rndStep = UnityEngine.Random.Range(1, 4);
            // A run can cross the border after the check below has passed: from index 1, three
            // steps left reach -1. GroundExists marks no cell on or past the border, and the next
            // pass then finds the walker outside and ends the walk.
            try
            {
                // The walker must be at least one cell away from every edge; otherwise the walk
                // stops by forcing the counter up to the target.
                if (indexX + 1 <= (mapWidth - 1) &&
                indexY + 1 <= (mapWidth - 1) &&
                indexX - 1 >= 0 &&
                indexY - 1 >= 0)
                {
                    switch (rndNumber)
                    {
                        case 1:
                            // The result of GroundExists is ignored: the walker moves onto the
                            // cell whether it was new, already ground or on the border.
                            GroundExists(indexX + 1, indexY);
                            indexX++;
                            break;
                        case 2:
                            GroundExists(indexX, indexY + 1);
                            indexY++;
                            break;
                        case 3:
                            GroundExists(indexX, indexY - 1);
                            indexY--;
                            break;
                        case 4:
                            GroundExists(indexX - 1, indexY);
                            indexX--;
                            break;

                        case 5:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX, indexY + 1);
                                indexY++;
                            }
                            break;
                        case 6:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX, indexY - 1);
                                indexY--;
                            }
                            break;
                        case 7:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX + 1, indexY);
                                indexX++;
                            }
                            break;
                        case 8:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX - 1, indexY);
                                indexX--;
                            }
                            break;
                        // With rndStep 2 from (70,70): left to (69,70) and (68,70), down to
                        // (68,69), then right to (69,69) and (70,69), ending one row below the
                        // start.
                        case 9:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX - 1, indexY);
                                indexX--;
                            }
                            GroundExists(indexX, indexY - 1);
                            indexY--;
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX + 1, indexY);
                                indexX++;
                            }
                            break;
                        case 10:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX + 1, indexY);
                                indexX++;
                            }
                            GroundExists(indexX, indexY + 1);
                            indexY++;
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX - 1, indexY);
                                indexX--;
                            }
                            break;
                        case 11:
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX, indexY + 1);
                                indexY++;
                            }
                            GroundExists(indexX - 1, indexY);
                            indexX--;
                            for (int i = 0; i < rndStep; i++)
                            {
                                GroundExists(indexX, indexY - 1);
                                indexY--;
                            }
                            break;
                    }

                }
                else
                {
                    // Stopping here leaves fewer ground cells than requested when the walker
                    // reaches the border early.
                    counter = numberOfGroundTilesToSpawn;
                }
            }
            catch (System.Exception e)
            {
                // An exception ends only the current pass, leaving the walker wherever it had got
                // to, and the loop continues with a new random shape.
                Debug.Log("System.Exception method BuildMapInt()" + e.ToString());
            }
        }


    }
    /// <summary>
    /// Marks the cell as ground and spawns its content, returning true only if the cell was not
    /// ground before. A cell on or past the border is never marked and returns false.
    /// </summary>
    public bool GroundExists(int posX, int posY)
    {
        bool stepPossible = true;
        // Same border rule as the walker: only indices 1 to mapWidth - 2 are accepted.
        if (posX + 1 <= (mapWidth - 1) &&
                posY + 1 <= (mapWidth - 1) &&
                posX - 1 >= 0 &&
                posY - 1 >= 0)
        {
            // A cell that is already ground is neither counted nor given a spawn, so each cell can
            // spawn content only once.
            if (mapInt[posX, posY] == 1)
            {
                stepPossible = false;
                return false;
            }

            if (stepPossible)
            {
                // posicoes com tile ficam = 1
                mapInt[posX, posY] = 1;
                // The counter is raised before the spawn rules run, so the first cell they see is
                // counter 2, the cell after the start.
                counter++;

                // A single roll from 0 to 99 per cell feeds both the enemy chance and the obstacle
                // chance below.
                if (!generateOnlyMap)
                {
                    // # RANDOMICO
                    int randomEvent = UnityEngine.Random.Range(0, 100);


                    // SPAWN PICKUP
                    if (counter == 3)
                    {
                        // The third ground cell always gets a pickup if any pickup prefab is set.
                        SpawnPickupWeapon(posX, posY);
                    }

                    if (totalPickupWeaponsToSpawn > 0)
                    {
                        // Integer spacing between pickups: 100 cells and 4 pickups give 25, so
                        // pickups also appear as the counter reaches 25, 50, 75 and 100. With
                        // fewer cells than pickups the spacing is 0 and no counter matches. With a
                        // spacing of 3, counter 3 matches both here and above and gets two
                        // pickups.
                        int eventSpawPickup = (numberOfGroundTilesToSpawn / totalPickupWeaponsToSpawn);

                        for (int i = 1; i <= totalPickupWeaponsToSpawn; i++)
                        {
                            if (counter == (i * eventSpawPickup) && pickupWeapons.Length > 0)
                            {
                                SpawnPickupWeapon(posX, posY);
                            }
                        }
                    }


                    // SPAWN ENEMY
                    if (counter >= 20 && randomEvent < enemyProbabillity)
                    {
                        // The first nineteen ground cells, the start included, never get an enemy.
                        SpawnEnemy(posX, posY);
                    }

                    // SPAWN OBSTACLE
                    if (counter >= 8 && obstacles.Length > 0 && randomEvent < obstaclesProbabillity)
                    {
                        // Obstacles can appear from the eighth cell on. With an enemy chance of 30
                        // and an obstacle chance of 10, any roll below 10 spawns both on the same
                        // cell.
                        SpawnObstacle(posX, posY);
                    }
                }



                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Places a random pickup at the cell's world position, shifted by -0.3 to 0.4 on each axis;
    /// unlike enemies and obstacles, it is not parented to the map object.
    /// </summary>
    public void SpawnPickupWeapon(int indexX,int indexY)
    {
        if (pickupWeapons.Length > 0)
        {
            // Cell (72, 70) with centre 70 and offsets of 2.56 gives (5.12, 0).
            float newPosX = (indexX - fatorCorrecao) * OffsetHorizontal;
            float newPosY = (indexY - fatorCorrecao) * OffsetVertical;
            Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);

            int rndPickup = UnityEngine.Random.Range(0, pickupWeapons.Length);
            Vector2 position = new Vector2(newMapPosition.x + UnityEngine.Random.Range(-0.3f, 0.4f), newMapPosition.y + UnityEngine.Random.Range(-0.3f, 0.4f));

            // The prefab is instantiated by its name as a Photon scene object.
            PhotonNetwork.InstantiateSceneObject(pickupWeapons[rndPickup].name, position, Quaternion.identity, 0, null);
        }
    }

    public void SpawnEnemy(int indexX, int indexY)
    {
        if (enemies.Length > 0)
        {
            float newPosX = (indexX - fatorCorrecao) * OffsetHorizontal;
            float newPosY = (indexY - fatorCorrecao) * OffsetVertical;
            Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);

            int rndEnemy = UnityEngine.Random.Range(0, enemies.Length);
            Vector2 position = new Vector2(newMapPosition.x + UnityEngine.Random.Range(-0.3f, 0.4f), newMapPosition.y + UnityEngine.Random.Range(-0.3f, 0.4f));

            // Parented to the map object so that it sits under the map in the hierarchy.
            GameObject instance = PhotonNetwork.InstantiateSceneObject(enemies[rndEnemy].name, position, Quaternion.identity, 0, null);
            instance.transform.parent = transform;

            // Counted only when a prefab was actually spawned.
            totalCreatedEnemies++;
        }
    }

    public void SpawnObstacle(int indexX, int indexY)
    {
        if (obstacles.Length > 0)
        {
            float newPosX = (indexX - fatorCorrecao) * OffsetHorizontal;
            float newPosY = (indexY - fatorCorrecao) * OffsetVertical;
            Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);

            int rndObstacle = UnityEngine.Random.Range(0, obstacles.Length);
            Vector2 position = new Vector2(newMapPosition.x + UnityEngine.Random.Range(-0.3f, 0.4f), newMapPosition.y + UnityEngine.Random.Range(-0.3f, 0.4f));

            GameObject instance = PhotonNetwork.InstantiateSceneObject(obstacles[rndObstacle].name, position, Quaternion.identity, 0, null);
            instance.transform.parent = transform;
        }
    }

    // Iniciando mapa com tiles
    public void InstantiateAllTiles()
    {
        // Cells with index 0 on either axis are never instantiated. Cells on row or column
        // mapWidth - 1 are never ground and get no wall, because of the check in
        // InstantiateNotTileGround.
        int maxX = mapInt.GetUpperBound(0);
        int maxY = mapInt.GetUpperBound(1);
        // Visits all mapWidth squared cells, 19881 for a width of 141, but only ground cells and
        // the empty cells that match a wall rule create objects.
        for (int indexX = 0; indexX <= maxX; indexX++)
        {
            for (int indexY = 0; indexY <= maxY; indexY++)
            {
                try
                {
                    if (indexX <= (mapWidth - 1) &&
                        indexY <= (mapWidth - 1) &&
                        indexX - 1 >= 0 &&
                        indexY - 1 >= 0)
                    {
                        if (mapInt[indexX, indexY] == 1)
                        {
                            InstantiateTileGround(indexX, indexY);
                        }
                        else
                        {
                            // Each non-ground cell goes here, and InstantiateNotTileGround decides
                            // from its neighbours whether the cell gets a wall piece or stays
                            // empty.
                            InstantiateNotTileGround(indexX, indexY);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // A cell that fails is logged, and the scan moves on to the next cell.
                    Debug.Log("System.Exception method InstantiateAllTiles()" + e.ToString());
                }

            }
        }
    }
    // no centro do Grid, com X e Y iguais a 0
    // vou mandar os objetos serem instanciados
    // de acordo com a sua posicao
    public void InstantiateTileGround(int indexX, int indexY)
    {
        // esta formula retorna um valor diferente atribuido a Vector3
        // de acordo com a posição no Grid Array
        // ele considera sempre que a numeracao da array e do centro sao 0,0,0
        float newPosX = (indexX - fatorCorrecao) * OffsetHorizontal;
        float newPosY = (indexY - fatorCorrecao) * OffsetVertical;
        Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);

        // A random ground prefab per cell varies the floor; the centre cell lands at the origin.
        GameObject instance = PhotonNetwork.InstantiateSceneObject(tileGround[UnityEngine.Random.Range(0, tileGround.Length)].name, newMapPosition, Quaternion.identity, 0, null);
        instance.transform.parent = transform;
    }

    // Instancia todos os tiles que não são de solo
    public void InstantiateNotTileGround(int indexX, int indexY)
    {
        float newPosX = (indexX - fatorCorrecao) * OffsetHorizontal;
        float newPosY = (indexY - fatorCorrecao) * OffsetVertical;
        Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);

        // Reading all eight neighbours needs one cell of margin on every side, so cells on the
        // edge get nothing.
        if (indexX + 1 <= (mapWidth - 1) &&
                indexY + 1 <= (mapWidth - 1) &&
                indexX - 1 >= 0 &&
                indexY - 1 >= 0)
        {
            // Neighbour values are 1 for ground and 0 for empty; top is +Y, bottom is -Y and right
            // is +X.
            int topL = mapInt[(indexX - 1), (indexY + 1)];
            int top = mapInt[(indexX), (indexY + 1)];
            int topR = mapInt[(indexX + 1), (indexY + 1)];
            int left = mapInt[(indexX - 1), (indexY)];
            int center = mapInt[indexX, indexY];
            int right = mapInt[(indexX + 1), (indexY)];
            int botL = mapInt[(indexX - 1), (indexY - 1)];
            int bot = mapInt[(indexX), (indexY - 1)];
            // If no rule matches, for example when only the top-left neighbour is ground, the
            // method returns without creating anything.
            int botR = mapInt[(indexX + 1), (indexY - 1)];

            // solo abaixo: frente do parapeito
            if (center == 0 && bot == 1)
            {
                // Rules are tried in order and the first match returns, so a cell gets at most one
                // wall arrangement. Ground directly below takes priority and gives a front piece
                // picked at random from tileBottom.
                PhotonNetwork.InstantiateSceneObject(tileBottom[UnityEngine.Random.Range(0, tileBottom.Length)].name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (center == 0 && right == 1 && bot != 1)
            {
                // Ground to the right with none below gives a top piece plus the transparent
                // collider; this is the only rule that adds the collider.
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                PhotonNetwork.InstantiateSceneObject(tileTranspCollider.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (center == 0 && left == 1 && bot != 1)
            {
                // Ground to the left gives the same top piece but without the collider.
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (center == 0 && top == 1)
            {
                // This is reached only when the cell below, left and right are all not ground.
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (left == 0 && botL == 1 && bot == 0)
            {
                // Ground diagonally below-left, with the cells below and to the left empty, gives
                // a top piece at that outer corner.
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (right == 0 && bot == 0 && botR == 1)
            {
                // The mirror case, with ground diagonally below-right.
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (top == 1 && left == 0 && right == 0 && bot == 1)
            {
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (top == 0 && left == 0 && right == 1 && bot == 1)
            {
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (left == 1 && right == 1 && bot == 1)
            {
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (top == 1 && left == 1 && right == 1)
            {
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }

            if (top == 0 && left == 0 && right == 0 && bot == 1)
            {
                PhotonNetwork.InstantiateSceneObject(tileTop.name, newMapPosition, Quaternion.identity, 0, null).transform.parent = transform;
                return;
            }
        }
    }
}
