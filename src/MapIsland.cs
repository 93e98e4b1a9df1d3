/*
 * Generates a ground-only island by random walk when this client joins a room as master, and
 * spawns one networked tile for each ground cell. OnJoinedRoom resets the walk state and allocates
 * the grids. BuildMapInt then walks from the centre and marks cells through GroundExists, which
 * shares the counter with it. Finally InstantiateAllTilesGround places a tile on every marked cell
 * and keeps it in map. The walk uses the same eleven shapes as the tiled map, but without a border
 * check and without spawns.
 */
using UnityEngine;

public class MapIsland : MonoBehaviour
{

    // Grid Reference
    public int tileSize = 128;
    /// <summary>
    /// Side of both square grids; the walk has to stay within indices 0 to mapWidth - 1.
    /// </summary>
    public int mapWidth = 141;
    public int numberOfGroundTilesToSpawn = 4;
    /// <summary>
    /// Exclusive bound, so shapes 1 to 11 are drawn.
    /// </summary>
    int MaxRandomOptionRange = 12;
    private int[,] mapInt;
    int fatorCorrecao;
    /// <summary>
    /// counter counts marked cells and is reset before each build; indexX and indexY hold the
    /// centre cell.
    /// </summary>
    int indexX, indexY, counter;

    // ALL TILES
    public GameObject tileGround;


    /// <summary>
    /// Holds the instantiated tile for each ground cell and null everywhere else.
    /// </summary>
    public GameObject[,] map;

    private float offSet;

    void OnJoinedRoom()
    {
        // Non-master clients return before the grids are allocated, so mapInt and map stay null
        // for them.
        if (!PhotonNetwork.isMasterClient)
            return;
        Debug.Log("generating map");
        // pegando o indice central da array montada
        // para saber onde sera spawnado o personagem
        fatorCorrecao = (mapWidth - 1) / 2;
        indexX = fatorCorrecao;
        indexY = fatorCorrecao;
        counter = 0;
        // tileSize / 32 is integer division done before the float conversion: 128 gives 4.0, but
        // 100 would give 3.0, not 3.125.
        offSet = tileSize / 32; // 4 pixels de diferenca

        mapInt = new int[mapWidth, mapWidth];
        map = new GameObject[mapWidth, mapWidth];

        BuildMapInt(numberOfGroundTilesToSpawn, indexX, indexY);

        InstantiateAllTilesGround();

    }


    // Spawn the tiles
    // Iniciando mapa com tiles
    public void InstantiateAllTilesGround()
    {
        int maxX = mapInt.GetUpperBound(0);
        int maxY = mapInt.GetUpperBound(1);
        for (int indexX = 0; indexX <= maxX; indexX++)
        {
            for (int indexY = 0; indexY <= maxY; indexY++)
            {
                // Only ground cells get an object; empty cells create nothing, so there are no
                // walls here.
                if (mapInt[indexX, indexY] == 1)
                {
                    InstantiateTileGround(indexX, indexY);
                }
            }
        }

    }
    public void InstantiateTileGround(int indexX, int indexY)
    {

        // esta formula retorna um valor diferente atribuido a Vector3
        // de acordo com a posição no Grid Array
        // ele considera sempre que a numeracao da array e do centro sao 0,0,0

        float newPosX = (indexX - fatorCorrecao) * offSet;
        // Cell (71, 70) with centre 70 and a spacing of 4 lands at (4, 0).
        float newPosY = (indexY - fatorCorrecao) * offSet;


        Vector3 newMapPosition = new Vector3(newPosX, newPosY, 0);




        // Looked up by the literal prefab name; the result is kept in map so the tile can be found
        // by its cell.
        map[indexX, indexY] = PhotonNetwork.InstantiateSceneObject("TileGround", newMapPosition, Quaternion.identity, 0, null);



        map[indexX, indexY].transform.parent = transform;

    }

    // generate each step
    private void BuildMapInt(int numberOfGroundTilesToSpawn, int posX, int posY)
    {

        // zero is empty
        mapInt[posX, posY] = 1;
        counter++;

        // Only new cells raise counter, and the test runs between passes, so a multi-cell shape
        // can carry the count past the target.
        while (counter < numberOfGroundTilesToSpawn)
        {
            int rndNumber = Random.Range(1, MaxRandomOptionRange);
            int rndStep = Random.Range(1, 4);

            // posX and posY move onto each target cell whether or not GroundExists marked it.
            switch (rndNumber)
            {
                case 1:
                    GroundExists(posX + 1, posY);
                    posX++;
                    break;
                case 2:
                    GroundExists(posX, posY + 1);
                    posY++;
                    break;
                case 3:
                    GroundExists(posX, posY - 1);
                    posY--;
                    break;
                case 4:
                    GroundExists(posX - 1, posY);
                    posX--;
                    break;

                case 5:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX, posY + 1);
                        posY++;
                    }
                    break;
                case 6:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX, posY - 1);
                        posY--;
                    }
                    break;
                case 7:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX + 1, posY);
                        posX++;
                    }
                    break;
                case 8:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX - 1, posY);
                        posX--;
                    }
                    break;
                case 9:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX - 1, posY);
                        posX--;
                    }
                    GroundExists(posX, posY - 1);
                    posY--;
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX + 1, posY);
                        posX++;
                    }
                    break;
                case 10:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX + 1, posY);
                        posX++;
                    }
                    GroundExists(posX, posY + 1);
                    posY++;
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX - 1, posY);
                        posX--;
                    }
                    break;
                case 11:
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX, posY + 1);
                        posY++;
                    }
                    GroundExists(posX - 1, posY);
                    posX--;
                    for (int i = 0; i < rndStep; i++)
                    {
                        GroundExists(posX, posY - 1);
                        posY--;
                    }
                    break;
            }
        }


    }

    public bool GroundExists(int posX, int posY)
    {

        // caso o local esteja vazio (0) ele continua
        // no caso contrário, ele seta o valor como 1, e substitui array por 1 neste local
        bool stepPossible = true;

        // aqui confere se tem grid no lugar escolhido
        // caso tenha uma grid no local retorna falso para tentar gerar outra
        // do contrario ele cria uma nova grid no local
        if (mapInt[posX, posY] == 1)
        {
            stepPossible = false;
            return false;
        }

        if (stepPossible)
        {
            // Marking and counting happen together, so counter always equals the number of ground
            // cells.
            mapInt[posX, posY] = 1;
            counter++;
            return true;
        }
        else
        {
            return false;
        }
    }

}
