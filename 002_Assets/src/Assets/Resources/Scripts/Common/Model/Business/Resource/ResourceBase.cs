// 모든 Resource* 테이블 행의 공통 부분: XML 의 ID 와 이름.
public class ResourceBase
{
    public int id;
    public string name;

    public ResourceBase(int id)
    {
        this.id = id;
    }
}
