/*
 * Fills a monster info panel once, in Start, from its MonsterData strings and the assigned photo;
 * monsterData is hidden from the Inspector and must be set before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterDisplayInformation : MonoBehaviour
{
    [HideInInspector] public MonsterData monsterData;
    public Sprite monsterPhoto;
    public Text nameText;
    public Text descriptionText;
    public Text lifeText;
    public Text attackText;
    public Text defenceText;
    public Image monsterImage;


    void Start()
    {
        nameText.text = monsterData.Name;
        descriptionText.text = monsterData.Description;
        lifeText.text = monsterData.Health;
        attackText.text = monsterData.Attack;
        defenceText.text = monsterData.Defence;
        monsterImage.sprite = monsterPhoto;
    }
}
