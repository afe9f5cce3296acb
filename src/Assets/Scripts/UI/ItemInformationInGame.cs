using UnityEngine;

/// <summary>
/// Fills the in-game store list: a spacer row, then every ItemManager item, then store items not
/// already listed, then a closing spacer.
/// </summary>
public class ItemInformationInGame : MonoBehaviour
{
    public UIScrollList lstStoreItems;
    public GameObject itemTemplate;
    public GameObject emptySpace;

    private void StartInGameItems()
    {
        //BOTAO INVISIVEL
        lstStoreItems.CreateItem(emptySpace);

        //CARREGAR TODOS OS ITENS EXISTENTES NA PASTA ITEM - COM EXCESS√O DOS ITENS DE LOJA
        foreach (GameObject instance in ItemManager.instance.lstItens)
        {
            Skill item = instance.GetComponent<Skill>();

            InGameStoreManager.instance.inGameStoreItems.Add(instance);

            IUIListObject thisItem = lstStoreItems.CreateItem(itemTemplate);
            thisItem.gameObject.GetComponent<ItemTemplateInGame>().SetTemplate(instance);
        }

        //CARREGAR ITENS DA LOJA
        foreach (string itemName in Constants.IN_GAME_STORE_ITEMS)
        {
            GameObject prefab = Resources.Load("Items/" + itemName, typeof(GameObject)) as GameObject;
            Skill item = prefab.GetComponent<Skill>();

            // Sets the saved auto-ID on the prefab asset itself.
            item.ItemAutoID = Profile.instance.RestoreInt(item.sName + SaveKey.ITEM_TEMP_AUTOID);

            bool isInList = false;
            
            //VERIFICA SE O ITEM EST√° NA LISTA
            foreach (GameObject ItemIndex in InGameStoreManager.instance.inGameStoreItems)
            {
                // Matches by sName, not by reference, and the list also holds store items added
                // earlier in this loop, so a repeated name gets one row.
                if(item.sName == ItemIndex.GetComponent<Skill>().sName)
                {
                    isInList = true;
                    break;
                }
            }

            //SE O ITEM N√O EST√° NA LISTA, INSTANTIA REFERENTE EM UMA POSI«√O FORA DO MAPA E ADICIONA O GAME OBJECT NA LISTA
            if(!isInList)
            {
                // Store items missing from ItemManager need a live scene object, so one is spawned
                // far outside the map where it stays out of view.
                GameObject go = (GameObject)Instantiate(prefab, new Vector3(-5000, -5000, -5000),Quaternion.identity);
                InGameStoreManager.instance.inGameStoreItems.Add(go);
                IUIListObject thisItem = lstStoreItems.CreateItem(itemTemplate);
                thisItem.gameObject.GetComponent<ItemTemplateInGame>().SetTemplate(go);
            }
        }
        //BOTAO INVISIVEL
        lstStoreItems.CreateItem(emptySpace);
    }

    public void UpdateButtons()
    {
        for (int i = 0; i < lstStoreItems.Count; i++)
        {
            // Spacer rows have no ItemTemplateInGame, so they are skipped.
            if (lstStoreItems.GetItem(i).gameObject.GetComponent<ItemTemplateInGame>() != null)
            {
                lstStoreItems.GetItem(i).gameObject.GetComponent<ItemTemplateInGame>().UpdateButton();
            }
        }
    }
}
