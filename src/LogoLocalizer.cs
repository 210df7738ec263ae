/*
 * Swaps this object's Image sprite for a language-specific logo once at Start, based on the saved
 * Language preference or the Steam language index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoLocalizer : MonoBehaviour
{
    public Sprite logo_zh_simplified;
    public Sprite logo_zh_trad;
    public Sprite logo_jp;
    public Sprite logo_kr;

    void Start(){
        ChangeSprite();
    }
    
    /// <summary>
    /// Ids 4, 5, 6 and 7 pick logo_zh_simplified, logo_zh_trad, logo_jp and logo_kr. Any other id,
    /// or an unassigned sprite field, keeps the current sprite.
    /// </summary>
    private void ChangeSprite(){
        int langId = Save.instance.PlayerPrefs.GetInt("Language", typeof(SteamManager) != null ? SteamManager.s_instance.GetLanguageIndex() : 0);
        Debug.Log("GET LANG " + langId);
        if(langId == 4)
        {
            if(logo_zh_simplified){
                this.GetComponent<Image>().sprite = logo_zh_simplified;
            }
        } else if (langId == 5){
            if(logo_zh_trad){
                this.GetComponent<Image>().sprite = logo_zh_trad;
            }
        } else if (langId == 6){
            if(logo_jp){
                this.GetComponent<Image>().sprite = logo_jp;
            }
        } else if (langId == 7){
            if(logo_kr){
                this.GetComponent<Image>().sprite = logo_kr;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
