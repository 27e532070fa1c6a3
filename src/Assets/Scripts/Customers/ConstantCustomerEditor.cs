/*
 * Loads every customer body-part sprite sheet from Resources into one static dictionary, keyed by
 * folder plus part name. For one part and a customer's traits, it returns three sprite arrays: a
 * shared layer, a gender or constitution layer, and a social-class tier. LoadAllAtlas must finish
 * before GetSprites is called. LoadAtlas reads the dictionary with its indexer, so a key that was
 * never loaded throws KeyNotFoundException. Part indexes passed to GetSprites are positions in the
 * two part-name arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConstantCustomerEditor : MonoBehaviour 
{
    #region " Constants "
    /// <summary>
    /// Matches the nine names in PARTS_CUSTOMER.
    /// </summary>
    public const int NUM_PARTS_CUSTOMER = 9;
    /// <summary>
    /// Matches the six names in PARTS_CUSTOMER_DUAL.
    /// </summary>
    public const int NUM_PARTS_CUSTOMER_DUAL = 6;
    public const int NUM_LIPS = 7;
    public const int NUM_EYEBROWS = 2;
    public const int NUM_NOSES = 2;
    public const int NUM_HANDS = 12;
    public const int NUM_EYES = 3;
    public const int ID_GUN = 11;

    public const float TIME_SPECIAL_IDLE_MIN = 4.0f;
    public const float TIME_SPECIAL_IDLE_MAX = 10.0f;

    public const int NUM_SPECIAL_IDLEX = 3;

    public const string PATH_CUSTOMERS_SPRITES = "CustomersSprites/";
    public const string PATH_CUSTOMERS = "Customers/";

    public const string CUSTOMER_NAME = "Customer_";

    /// <summary>
    /// There are 21 folders. LoadAllAtlas pairs each one with all 15 part names, giving 315 keys.
    /// Every folder that GetSprites builds must appear in this list, or the lookup fails.
    /// </summary>
    private static List<string> AtlasPath = new List<string>{   "CustomersSprites/FAT/",
                                                                "CustomersSprites/FAT/FEMALE/",
                                                                "CustomersSprites/FAT/MALE/",
                                                                "CustomersSprites/FAT/FEMALE/HIGH/",
                                                                "CustomersSprites/FAT/FEMALE/LOW/",
                                                                "CustomersSprites/FAT/MALE/HIGH/",
                                                                "CustomersSprites/FAT/MALE/LOW/",
                                                                "CustomersSprites/FEMALE/",
                                                                "CustomersSprites/FEMALE/NORMAL/",
                                                                "CustomersSprites/FEMALE/SKINNY/",
                                                                "CustomersSprites/FEMALE/NORMAL/HIGH/",
                                                                "CustomersSprites/FEMALE/NORMAL/LOW/",
                                                                "CustomersSprites/FEMALE/SKINNY/HIGH/",
                                                                "CustomersSprites/FEMALE/SKINNY/LOW/",
                                                                "CustomersSprites/MALE/",
                                                                "CustomersSprites/MALE/NORMAL/",
                                                                "CustomersSprites/MALE/SKINNY/",
                                                                "CustomersSprites/MALE/NORMAL/HIGH/",
                                                                "CustomersSprites/MALE/NORMAL/LOW/",
                                                                "CustomersSprites/MALE/SKINNY/HIGH/",
                                                                "CustomersSprites/MALE/SKINNY/LOW/"
                                                            };

    // SI SE CAMBIA ALGO , CUIDADO CON EL SPRITE CUSTOMIZATOR
    public readonly static string[] PARTS_CUSTOMER = {  "Lips", "Heads", "Hip", "Eyebrows", "Nose", "Eyes", "Hair_bck", "Hair_frn", "Chest" };

    /// <summary>
    /// GetSprites picks a name by its position here, so reordering this array changes which part an
    /// index returns.
    /// </summary>
    public readonly static string[] PARTS_CUSTOMER_DUAL = { "Arm_dwn", "Leg_dwn", "Arm_up", "Hands", "Leg_up", "Shoes" };
    #endregion

    /// <summary>
    /// Stays null until LoadAllAtlas first runs. It is shared by every caller.
    /// </summary>
    private static Dictionary<string, Sprite[]> m_AtlasDictionary = null;

    /// <summary>
    /// Fills the dictionary only once. The dictionary is assigned before the loops, so a second
    /// call made while the first is still yielding sees it as non-null and ends at once. The set is
    /// complete only when the first run has finished.
    /// </summary>
    public static IEnumerator LoadAllAtlas( bool customEditor = false )
    {
        if( m_AtlasDictionary == null )
        {
            m_AtlasDictionary = new Dictionary<string, Sprite[]>();

            for( int i = 0; i < AtlasPath.Count; i++ )
            {
                for( int j = 0; j < PARTS_CUSTOMER.Length; j++ )
                {
                    // Resources.LoadAll returns an empty array when the folder holds no sprites,
                    // so missing art still produces a key.
                    Sprite[] temp = Resources.LoadAll<Sprite>( AtlasPath[ i ] + PARTS_CUSTOMER[ j ] );

                    // Dictionary.Add throws on a duplicate key. Each folder and part pair occurs
                    // once here.
                    m_AtlasDictionary.Add( AtlasPath[ i ] + PARTS_CUSTOMER[ j ], temp );

                    if( ! customEditor )
                    {
                        // Outside the custom editor the load is spread over frames, one sheet per
                        // frame, so 315 frames in total. With customEditor set the coroutine never
                        // yields, and a single step loads everything.
                        yield return null;
                    }
                }

                for( int j = 0; j < PARTS_CUSTOMER_DUAL.Length; j++ )
                {
                    Sprite[] temp = Resources.LoadAll<Sprite>( AtlasPath[ i ] + PARTS_CUSTOMER_DUAL[ j ] );

                    m_AtlasDictionary.Add( AtlasPath[ i ] +  PARTS_CUSTOMER_DUAL[ j ], temp );

                    if( !(customEditor ))
                    {
                        yield return null;
                    }
                }
            }
        }
    }
    
    private static Sprite[] LoadAtlas( string path )
    {
        // Throws KeyNotFoundException if LoadAllAtlas has not added this path.
        return m_AtlasDictionary[ path ];
    }

    /// <summary>
    /// Always returns exactly three arrays in this order: the base layer, the gender or
    /// constitution layer, and the class tier. Enum values are turned into folder names with
    /// ToString, so a key matches only when the enum name matches a folder in AtlasPath.
    /// </summary>
    public static List<Sprite[]> GetSprites( int index , Customer.eSubSocialClass socialClass , Customer.eConstitution constitution , Customer.eGender gender , bool isDual = false )
    {
        string path = string.Empty;

        List < Sprite[] > sprites = new List<Sprite[]>();

        // The index must fall within the chosen array: 0 to 8 for single parts, 0 to 5 for dual
        // parts.
        string partName = isDual ? PARTS_CUSTOMER_DUAL[ index ] : PARTS_CUSTOMER[ index ];

      
        if( constitution == Customer.eConstitution.FAT )
        {
            // Example: FAT, FEMALE, VIP, index 0 (Lips) gives CustomersSprites/FAT/Lips, then
            // CustomersSprites/FAT/FEMALE/Lips, then CustomersSprites/FAT/FEMALE/HIGH/Lips.
            path = "CustomersSprites/FAT/" + partName;

            sprites.Add( LoadAtlas( path ) );

            path = "CustomersSprites/FAT/" + gender.ToString() + "/" + partName;

            sprites.Add( LoadAtlas( path ) );

            if( socialClass == Customer.eSubSocialClass.NORMAL )
            {
                // NORMAL gets an empty array rather than nothing, which keeps the list at three
                // entries.
                sprites.Add( new Sprite[ 0 ] );
            } else if( socialClass == Customer.eSubSocialClass.VIP || socialClass == Customer.eSubSocialClass.PREPPY || socialClass == Customer.eSubSocialClass.YUPPIE )
            {
                // VIP, PREPPY and YUPPIE use the HIGH folder. Every other class except NORMAL
                // falls through to LOW.
                path = "CustomersSprites/FAT/" + gender.ToString() + "/HIGH/" + partName;

                sprites.Add( LoadAtlas( path ) );
            } else
            {
                path = "CustomersSprites/FAT/" + gender.ToString() + "/LOW/" + partName;

                sprites.Add( LoadAtlas( path ) );
            }
        } else
        {
            // Non-FAT paths put gender first and constitution beneath it. Example: MALE, SKINNY, a
            // LOW-tier class, index 8 (Chest) gives CustomersSprites/MALE/Chest, then
            // CustomersSprites/MALE/SKINNY/Chest, then CustomersSprites/MALE/SKINNY/LOW/Chest.
            path = PATH_CUSTOMERS_SPRITES + gender.ToString() + "/" + partName;

            sprites.Add( LoadAtlas( path ) );

            // The constitution name must be NORMAL or SKINNY to match a loaded folder.
            path = PATH_CUSTOMERS_SPRITES + gender.ToString() + "/" + constitution.ToString() + "/" + partName;

            sprites.Add( LoadAtlas( path ) );

            if( socialClass == Customer.eSubSocialClass.NORMAL )
            {
                sprites.Add( new Sprite[ 0 ] );
            } else if( socialClass == Customer.eSubSocialClass.VIP || socialClass == Customer.eSubSocialClass.PREPPY || socialClass == Customer.eSubSocialClass.YUPPIE )
            {
                path = PATH_CUSTOMERS_SPRITES + gender.ToString() + "/" + constitution.ToString() + "/HIGH/" + partName;

                sprites.Add( LoadAtlas( path ) );
            } else
            {
                path = PATH_CUSTOMERS_SPRITES + gender.ToString() + "/" + constitution.ToString() + "/LOW/" + partName;

                sprites.Add( LoadAtlas( path ) );
            }
        }

        return sprites;
    }

}
